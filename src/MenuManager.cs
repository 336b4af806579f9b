/*
 * Drives the menu screens found under this object. Awake collects every MenuBase, indexes the
 * typed ones in MenuDictionary, subscribes to their shown and hidden events and schedules
 * StartDelayed. StartDelayed initializes the menus, hides all but StartMenu, and after
 * StartMenuDelay switches to StartMenu. SwitchMenu hides the current menu, pushes it onto
 * HierarchyStack unless the switch goes back, crossfades the intro camera and shows the target;
 * BlockerCollider stays enabled until a shown or hidden callback clears it. Escape runs TryGoBack,
 * which closes the top popup, offers to quit, or walks HierarchyStack back. Navigation state is
 * held in static members shared by all callers.
 */
#region FOX

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

#endregion

public class MenuManager : FoxBase
{
	#region Variables

	public MenuBase StartMenu;

	public AudioClip SwitchMenuSound;

	public Collider BlockerCollider;

	public Camera GUICamera;

	/// <summary>
	/// Seconds from StartDelayed to showing StartMenu; EnableLeaderboardsPopupDelay is the further
	/// wait before the leaderboard approval check.
	/// </summary>
	public float StartMenuDelay = 4;
	public float EnableLeaderboardsPopupDelay = 0.8f;
	#endregion

	#region Events

	/// <summary>
	/// Raised first in every TryGoBack, so subscribers see the press even when the rest of
	/// TryGoBack then ignores it.
	/// </summary>
	public event EventHandler BackButtonPressed;

	#endregion


	#region Properties

	private static MenuManager _Current;

	public static MenuManager Current
	{
		get
		{
			if( _Current == null )
			{
				_Current = GetObject<MenuManager>();
			}

			return _Current;
		}
	}

	public static MenuBase CurrentMenu { get; private set; }
	public static MenuBase LastMenu { get; private set; }
	public static List<MenuBase> Menus { get; private set; }
	public static List<PopupBase> CurrentPopups { get; private set; }
	/// <summary>
	/// The popup that MenuShown added most recently, or null when none is listed.
	/// </summary>
	public static MenuBase CurrentPopup
	{
		get
		{
			return CurrentPopups.Count > 0 ? CurrentPopups[CurrentPopups.Count - 1] : null;
		}
	}

	public static Dictionary<MenuType, MenuBase> MenuDictionary { get; private set; }

	private PopupBase QuitGamePopup { get; set; }
	private PopupBase NoInternetPopup { get; set; }

	/// <summary>
	/// Menus left by forward switches: SwitchMenu pushes when isBack is false, and TryGoBack pops.
	/// </summary>
	private static Stack<MenuBase> HierarchyStack { get; set; }
	private static Animation CameraAnimation { get; set; }

	#endregion

	private void Awake()
	{
		// Kept off until StartDelayed has initialized the menus.
		GUICamera.enabled = false;

		HierarchyStack = new Stack<MenuBase>();

		BlockerCollider.gameObject.active = true;
		MenuDictionary = new Dictionary<MenuType, MenuBase>();
		CurrentPopups = new List<PopupBase>();
		Menus = GetComponentList<MenuBase>( true );

		foreach( MenuBase menu in Menus )
		{
			// Menus typed None stay in Menus but can't be reached by type; two menus sharing a
			// type make Dictionary.Add throw.
			if( menu.Type != MenuType.None )
			{
				MenuDictionary.Add( menu.Type, menu );
			}

			menu.MenuShown += MenuShown;
			menu.MenuHidden += MenuHidden;

			NGUITools.SetActive( menu.gameObject, true );
		}

		// Invoked by name, so renaming StartDelayed silently stops menu setup.
		Invoke( "StartDelayed", 0.25f );

		GameObject introCamGO = GameObject.FindGameObjectWithTag( "IntroCam" );

		// Without an IntroCam-tagged object CameraAnimation stays null and SwitchMenu skips
		// crossfades.
		if( introCamGO != null )
		{
			CameraAnimation = introCamGO.animation;
		}
	}

	private void StartDelayed()
	{
		foreach( MenuBase menu in Menus )
		{
			menu.Init();

			if( menu != StartMenu )
			{
				NGUITools.SetActiveChildren( menu.gameObject, false );
			}

			foreach( UITweener tween in menu.Tweens )
			{
				tween.ResetAndStop();
			}
		}

		// Needs MenuDictionary from Awake; a missing type logs a warning and leaves the popup
		// null.
		QuitGamePopup = GetMenuByType<PopupBase>( MenuType.PopupQuitGame );
		NoInternetPopup = GetMenuByType<PopupBase>( MenuType.PopupNoInternet );

		GUICamera.enabled = true;

		StartCoroutine( ShowStartMenuDelayed() );
	}

	#region Coroutines

	private IEnumerator ShowStartMenuDelayed()
	{
		yield return new WaitForSeconds( StartMenuDelay );

		if( StartMenu != null )
		{
			SwitchMenu( StartMenu );
		}

		Screen.sleepTimeout = SleepTimeout.SystemSetting;

		yield return new WaitForSeconds(EnableLeaderboardsPopupDelay);
		if( ScoreoidManager.Current  && !ScoreoidManager.HasApprovedConditions &&  !ScoreoidManager.HasAskedForLeaderboardsOnce)
		{
			ScoreoidManager.Current.ShowApprovalPopup();

		}

	}

	#endregion

	#region Static Functions

	public static MenuBase GetMenuByType( MenuType type )
	{
		return GetMenuByType<MenuBase>( type );
	}

	/// <summary>
	/// An unknown type logs a warning and returns null; a stored menu not of type T throws
	/// InvalidCastException on the cast.
	/// </summary>
	public static T GetMenuByType<T>( MenuType type ) where T : MenuBase
	{
		if( MenuDictionary.ContainsKey( type ) )
		{
			return (T)MenuDictionary[type];
		}
		else
		{
			Debug.LogWarning( "No menu with the type provided found: " + type );
			return null as T;
		}
	}

	#endregion

	private void Update()
	{
		if( Input.GetKeyDown( KeyCode.Escape ) )
		{
			TryGoBack();
		}
	}

	public static void ShowNoConnectionPopup()
	{
		Current.NoInternetPopup.Show();
	}


	#region Menu Functions

	public static void SwitchMenu( MenuType targetMenuType )
	{
		SwitchMenu( targetMenuType, false );
	}

	public static void SwitchMenu( MenuType targetMenuType, bool isBack )
	{
		// The indexer throws KeyNotFoundException for an unregistered type instead of returning
		// null.
		SwitchMenu( MenuDictionary[targetMenuType], isBack );
	}

	public static void SwitchMenu( MenuBase menu )
	{
		SwitchMenu( menu, false );
	}

	public static void SwitchMenu( MenuBase menu, bool isBack )
	{
		// Reselecting the shown menu does nothing, so it is never pushed onto the stack for
		// itself.
		if( menu == CurrentMenu )
		{
			return;
		}

		Current.BlockerCollider.enabled = true;

		if( CurrentMenu != null )
		{
			CurrentMenu.Hide();
		}

		LastMenu = CurrentMenu;
		// Going back does not push. For example, A to B pushes A, and a back switch from B to A
		// leaves the stack empty.
		if( !isBack && LastMenu != null )
		{
			HierarchyStack.Push( LastMenu );
		}

		if( menu.CameraAnimationClip != null )
		{
			// Crossfades over 1 s only when the target has a clip that differs from the current
			// menu's clip.
			if( CurrentMenu == null || menu.CameraAnimationClip != CurrentMenu.CameraAnimationClip )
			{
				if( CameraAnimation != null )
				{
					CameraAnimation.CrossFade( menu.CameraAnimationClip.name, 1 );
				}
			}
		}

		CurrentMenu = menu;

		CurrentMenu.Show();

		if( Current.SwitchMenuSound != null )
		{
			UIAudioSource.PlayClip( Current.SwitchMenuSound, GUIAudioSourceType.Menu );
		}

		PopupManager.Current.CloseAnyPopups();

	}

	public void MenuShown( MenuBase menu )
	{
		BlockerCollider.enabled = false;
		
		if( menu is PopupBase && !CurrentPopups.Contains( menu as PopupBase ) )
		{
			CurrentPopups.Add( menu as PopupBase );
		}
	}

	public void MenuHidden( MenuBase menu )
	{
		BlockerCollider.enabled = false;

		if( menu is PopupBase )
		{
			CurrentPopups.Remove( menu as PopupBase );
		}
	}

	public void TryGoBack()
	{
		if( BackButtonPressed != null )
		{
			BackButtonPressed( this, null );
		}

		if( CurrentPopup != null )
		{
			if( CurrentPopup.SupportsBack )
			{
				CurrentPopup.Hide();
			}
			else
			{
				// A popup without back support swallows the press.
				return;
			}
		}
		else if( CurrentMenu != null && !CurrentMenu.SupportsBack )
		{
			// QuitGame is the callback passed first; the second callback is null.
			QuitGamePopup.Show( QuitGame, null );

			return;
		}
		else if( CurrentMenu != null && !CurrentMenu.TryGoBack( HierarchyStack ) )
		{
			if( CurrentMenu.TargetMenuOnBack != MenuType.None )
			{
				SwitchMenu( CurrentMenu.TargetMenuOnBack, true );
			}
			else
			{
				// Deeper entries are discarded. With the current menu at depth 1 and the stack A
				// at depth 0 under B at depth 2, B is dropped and A is shown. If no entry
				// qualifies, the stack empties and the menu stays.
				while( HierarchyStack.Count > 0 )
				{
					MenuBase lastMenu = HierarchyStack.Pop();

					if( lastMenu.HierarchyDepth <= CurrentMenu.HierarchyDepth )
					{
						SwitchMenu( lastMenu, true );
						break;
					}
				}
			}
		}
	}

	#endregion

	#region Checker Functions

	public static bool IsInMenu( MenuBase menu )
	{
		return CurrentMenu == menu;
	}

	public static bool IsInMenu( MenuType type )
	{
		return CurrentMenu != null && CurrentMenu.Type == type;
	}

	#endregion

	public void QuitGame()
	{
		if( Application.isEditor )
		{
			Debug.Log( "Quitting game" );
			return;
		}

		Application.Quit();
	}

	public void ShowFirstGamePopup()
	{
		Invoke( "ShowFirstGamePopupDelayed", 1.5f );
	}

	public void CancelFirstGamePopup()
	{
		// With no argument this cancels every pending Invoke on this component.
		CancelInvoke();
	}

	private void ShowFirstGamePopupDelayed()
	{
		GameManager.Pause();

		PopupBase popup = GetMenuByType<PopupBase>( MenuType.PopupFirstRun );
		// Both callbacks are the same, so either way out resumes the HUD and saves the popup as
		// shown.
		popup.Show( FirstGamePopupClosed, FirstGamePopupClosed );
	}

	private void FirstGamePopupClosed()
	{
		GameHUD hud = GetMenuByType<GameHUD>( MenuType.HUD );
		hud.Resume();

		GameManager.Settings.FirstGamePopupShown = true;
		GameManager.SaveSettings();
	}
}
