// The host's scene-building helpers: placeholder objects and the inspector defaults a Unity scene gives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Creates the blank placeholder objects of a scene (empty objects, box colliders, clips with a length,
/// labels and buttons) and fills what the scene's serializer would: lists, arrays and settings objects
/// are never null, and a component reference the scene left to art gets an empty child of its type.
/// </summary>
public static class Wiring
{
	/// <summary>Fields that stay empty in the scenes: the code reads null as "not used".</summary>
	static readonly HashSet<string> LeftEmpty = new HashSet<string>
	{
		"PopupBase.PopupText", "MenuBase.CameraAnimationClip", "UIMenuMessage.Popup", "UIMenuMessage.PopupInTutorial",
		"VehicleAnimation.CarShadowProjector", "MainMenu.ProMenuLabel",
		"UIButtonMessageWithParam.Target", "PopupTrigger.Popup", "PlayAnimations.Target", "ScriptCallComponent.Target",
		"AnchoredComponent.Top", "AnchoredComponent.Bottom",
		"CameraChangeTrigger.VehicleParent", "CameraChangeTrigger.ParentAnimation",
	};

	/// <summary>Game components that stand in for art and may be created as placeholders.</summary>
	static readonly HashSet<Type> GamePlaceholders = new HashSet<Type> { typeof(Counter), typeof(WidgetAlpha) };

	public static GameObject Obj(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
			go.transform.localPosition = Vector3.zero;
			go.layer = parent.layer;
		}
		return go;
	}

	public static GameObject Obj(string name, GameObject parent, Vector3 localPosition)
	{
		GameObject go = Obj(name, parent);
		go.transform.localPosition = localPosition;
		return go;
	}

	public static AnimationClip Clip(string name, float length)
	{
		AnimationClip clip = new AnimationClip();
		clip.name = name;
		clip.length = length;
		return clip;
	}

	public static AudioClip Sound(string name, float length)
	{
		AudioClip clip = new AudioClip();
		clip.name = name;
		clip.length = length;
		return clip;
	}

	/// <summary>An Animation holding one blank clip of the given length.</summary>
	public static Animation Anim(GameObject go, string clipName, float length)
	{
		Animation anim = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
		AnimationClip clip = Clip(clipName, length);
		anim.AddClip(clip, clipName);
		anim.clip = clip;
		return anim;
	}

	public static AudioSource Audio(GameObject parent, string name, float clipLength)
	{
		AudioSource source = Obj(name, parent).AddComponent<AudioSource>();
		source.clip = Sound(name, clipLength);
		return source;
	}

	public static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	public static UILabel Label(GameObject parent, string name, string text)
	{
		UILabel label = Obj(name, parent).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	/// <summary>A button as NGUI has it: an object with a box collider and a label for its caption.</summary>
	public static GameObject Button(GameObject parent, string name, string caption)
	{
		GameObject go = Obj(name, parent);
		Box(go, Vector3.zero, new Vector3(100, 40, 1), false);
		Label(go, "Label", caption);
		return go;
	}

	/// <summary>A button that calls a method by name, as the scenes' UIButtonMessage components do.</summary>
	public static GameObject Button(GameObject parent, string name, string caption, GameObject target, string method)
	{
		GameObject go = Button(parent, name, caption);
		UIButtonMessageWithParam message = go.AddComponent<UIButtonMessageWithParam>();
		message.Target = target;
		message.MethodName = method;
		message.SendOptions = SendMessageOptions.DontRequireReceiver;
		return go;
	}

	/// <summary>A button going to a menu through the game's UIMenuMessage.</summary>
	public static UIMenuMessage MenuButton(GameObject parent, string name, string caption, MenuType target)
	{
		UIMenuMessage message = Button(parent, name, caption).AddComponent<UIMenuMessage>();
		message.TargetMenu = target;
		return message;
	}

	public static UICheckbox Checkbox(GameObject parent, string name, string caption, bool isChecked)
	{
		GameObject go = Button(parent, name, caption);
		UICheckbox box = go.AddComponent<UICheckbox>();
		box.isChecked = isChecked;
		return box;
	}

	public static UISlider Slider(GameObject parent, string name, float value)
	{
		GameObject go = Obj(name, parent);
		Box(go, Vector3.zero, new Vector3(200, 20, 1), false);
		UISlider slider = go.AddComponent<UISlider>();
		slider.sliderValue = value;
		return slider;
	}

	/// <summary>Fills every serialized field of the components on go and its children that the scene leaves to the serializer.</summary>
	public static void FillTree(GameObject go)
	{
		foreach (MonoBehaviour behaviour in go.GetComponentsInChildren<MonoBehaviour>(true))
		{
			if (behaviour.GetType().Assembly == typeof(GameManager).Assembly)
			{
				Fill(behaviour, behaviour.gameObject, 0);
			}
		}
	}

	/// <summary>Fills the null serialized fields of one object (a component or a serializable class inside one).</summary>
	public static void Fill(object target, GameObject owner, int depth)
	{
		if (target == null || depth > 4)
		{
			return;
		}

		foreach (FieldInfo field in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (field.IsNotSerialized || field.IsInitOnly || LeftEmpty.Contains(field.DeclaringType.Name + "." + field.Name))
			{
				continue;
			}

			Type type = field.FieldType;
			object value = field.GetValue(target);
			bool missing = value == null || (value is Object && !(Object) value);

			if (typeof(Component).IsAssignableFrom(type))
			{
				if (missing && CanPlace(type))
				{
					field.SetValue(target, Placeholder(type, field.Name, owner));
				}
			}
			else if (type == typeof(GameObject))
			{
				if (missing)
				{
					field.SetValue(target, Obj(field.Name, owner));
				}
			}
			else if (type == typeof(AnimationClip))
			{
				if (missing)
				{
					field.SetValue(target, Clip(field.Name, 1));
				}
			}
			else if (type == typeof(AudioClip))
			{
				if (missing)
				{
					field.SetValue(target, Sound(field.Name, 1));
				}
			}
			else if (type.IsArray)
			{
				Array array = (Array) value ?? Array.CreateInstance(type.GetElementType(), 0);
				field.SetValue(target, array);
				FillItems(array, owner, depth);
			}
			else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList) value ?? (IList) Activator.CreateInstance(type);
				field.SetValue(target, list);
				FillItems(list, owner, depth);
			}
			else if (IsSerializableClass(type))
			{
				if (value == null)
				{
					value = Activator.CreateInstance(type);
					field.SetValue(target, value);
				}
				Fill(value, owner, depth + 1);
			}
		}
	}

	static void FillItems(IEnumerable items, GameObject owner, int depth)
	{
		foreach (object item in items)
		{
			if (item != null && IsSerializableClass(item.GetType()))
			{
				Fill(item, owner, depth + 1);
			}
		}
	}

	static bool IsSerializableClass(Type type)
	{
		return type.IsClass && type != typeof(string) && !typeof(Object).IsAssignableFrom(type) && type.IsSerializable
			&& !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null;
	}

	static bool CanPlace(Type type)
	{
		return type.Assembly != typeof(GameManager).Assembly || GamePlaceholders.Contains(type);
	}

	/// <summary>An empty child named after the field, carrying the component (and an Animation, which panels and sprites play).</summary>
	static Component Placeholder(Type type, string name, GameObject owner)
	{
		GameObject go = Obj(name, owner);
		if (type == typeof(Transform))
		{
			return go.transform;
		}
		if (type == typeof(Collider))
		{
			return Box(go, Vector3.zero, Vector3.one, false);
		}
		if (type == typeof(UIWidget))
		{
			type = typeof(UISprite);
		}
		if (type == typeof(UIPanelAlpha) || type == typeof(TweenPanelAlpha))
		{
			go.AddComponent<UIPanel>();
		}
		Component component = go.AddComponent(type);
		Anim(go, name, 1);
		if (component is AudioSource)
		{
			((AudioSource) component).clip = Sound(name, 1);
		}
		if (type.Assembly == typeof(GameManager).Assembly)
		{
			Fill(component, go, 1);
		}
		return component;
	}
}
