/*
 * Picks HD or SHD NGUI assets once per run from the screen size. Awake reads the screen dimension
 * along the current orientation and loads three atlases and eight font prefabs by their configured
 * names from the matching Resources folder. It then points each reference atlas and font's
 * replacement at the loaded one, so widgets using a reference draw with the chosen set. The static
 * IsLoaded flag makes later Awakes skip this work. In the editor, OnDisable clears every
 * replacement and the flag unless ClearOnUnplay is off.
 */
using UnityEngine;

public class ResolutionSwitchController : MonoBehaviour
{
	/// <summary>
	/// When true, Awake does nothing in the editor and the references keep whatever replacement
	/// they already had.
	/// </summary>
	public bool disableInEditor = false;
	
	/// <summary>
	/// These are the assets widgets point to; Awake sets their replacement and OnDisable clears it.
	/// </summary>
	public UIAtlas ReferenceAtlasStandard;
	public UIAtlas ReferenceAtlasOverlays;
	public UIAtlas ReferenceAtlasMisc;
	
	/// <summary>
	/// File names under GUI/HD/atlas or GUI/SHD/atlas, joined to the folder path at load time.
	/// </summary>
	public string HDAtlasStandard;
	public string SHDAtlasStandard;
	public string HDAtlasOverlays;
	public string SHDAtlasOverlays;
	public string HDAtlasMisc;
	public string SHDAtlasMisc;
	
	public UIFont ReferenceFontRoboto130;
	public UIFont ReferenceFontRoboto64;
	public UIFont ReferenceFontRoboto50;
	public UIFont ReferenceFontRobotoBold74;
	public UIFont ReferenceFontRobotoBold48;
	public UIFont ReferenceFontDigital80;
	public UIFont ReferenceFontBlackDirty;
	public UIFont ReferenceFontBlackBoxx;
	
	/// <summary>
	/// Font prefab names under GUI/HD/fonts or GUI/SHD/fonts; each prefab must carry a UIFont
	/// component.
	/// </summary>
	public string roboto130HD;
	public string roboto130SHD;
	
	public string roboto64HD;
	public string roboto64SHD;
	
	public string roboto50HD;
	public string roboto50SHD;
	
	public string robotoBold74HD;
	public string robotoBold74SHD;
	
	public string robotoBold48HD;
	public string robotoBold48SHD;
	
	public string digital80HD;
	public string digital80SHD;
	
	public string blackDirtyHD;
	public string blackDirtySHD;
	
	public string blackBoxxHD;
	public string blackBoxxSHD;
	
	/// <summary>
	/// Awake fills these with what it loaded, overwriting any values set in the inspector.
	/// </summary>
	public UIAtlas ReplacementAtlasStandard;
	public UIAtlas ReplacementAtlasOverlays;
	public UIAtlas ReplacementAtlasMisc;
	
	/// <summary>
	/// These are loaded as GameObjects; the UIFont on each becomes the matching reference font's
	/// replacement.
	/// </summary>
	public GameObject ReplacementFontRoboto130;
	public GameObject ReplacementFontRoboto64;
	public GameObject ReplacementFontRoboto50;
	public GameObject ReplacementFontRobotoBold74;
	public GameObject ReplacementFontRobotoBold48;
	public GameObject ReplacementFontDigital80;
	public GameObject ReplacementFontBlackDirty;
	public GameObject ReplacementFontBlackBoxx;
	
	/// <summary>
	/// Screen size along the orientation at or above which SHD is chosen. A landscape screen 1280
	/// wide picks HD at the default of 1600.
	/// </summary>
	public int SHDResolutionCutOff = 1600;
	
	public bool ClearOnUnplay = true;
	
	/// <summary>
	/// Static, so it is shared by every instance for the rest of the run. It is set only at the end
	/// of a successful Awake.
	/// </summary>
	public static bool IsLoaded
	{
		get;
		set;
	}
	
	private void Awake()
	{
		if(disableInEditor && Application.isEditor)
		{
			return;
		}

		// A second instance, or this one woken again by a later scene, keeps the replacements
		// already set.
		if(ResolutionSwitchController.IsLoaded)
		{
			return;
		}
		
		int selectRes = 0;
		// Portrait uses the height and landscape the width. Any other orientation leaves 0,
		// which is below a positive cutoff and so picks HD. Portrait 1080x1920 gives 1920, which
		// is SHD at the default cutoff.
		switch(Screen.orientation)
		{
		case(ScreenOrientation.Portrait):
		case(ScreenOrientation.PortraitUpsideDown):
			selectRes = Screen.height;
			break;
		case(ScreenOrientation.LandscapeLeft):
		case(ScreenOrientation.LandscapeRight):
			selectRes = Screen.width;
			break;
		}
		
		if(selectRes >= SHDResolutionCutOff) // SHD
		{
			// Resources.Load returns null for a name it cannot find, and the linking step below
			// then throws on that null.
			ReplacementAtlasStandard = Resources.Load("GUI/SHD/atlas/" + SHDAtlasStandard,typeof(UIAtlas)) as UIAtlas;
			ReplacementAtlasOverlays = Resources.Load("GUI/SHD/atlas/" + SHDAtlasOverlays,typeof(UIAtlas)) as UIAtlas;
			ReplacementAtlasMisc = Resources.Load("GUI/SHD/atlas/" + SHDAtlasMisc,typeof(UIAtlas)) as UIAtlas;
			
			// Fonts load without a type filter and are cast to GameObject, so each named resource
			// has to be a prefab.
			ReplacementFontRoboto130 = Resources.Load("GUI/SHD/fonts/" + roboto130SHD) as GameObject;
			ReplacementFontRoboto64 = Resources.Load("GUI/SHD/fonts/" + roboto64SHD) as GameObject;
			ReplacementFontRoboto50 = Resources.Load("GUI/SHD/fonts/" + roboto50SHD) as GameObject;
			ReplacementFontRobotoBold74 = Resources.Load("GUI/SHD/fonts/" + robotoBold74SHD) as GameObject;
			ReplacementFontRobotoBold48 = Resources.Load("GUI/SHD/fonts/" + robotoBold48SHD) as GameObject;
			ReplacementFontDigital80 = Resources.Load("GUI/SHD/fonts/" + digital80SHD) as GameObject;
			ReplacementFontBlackDirty = Resources.Load("GUI/SHD/fonts/" + blackDirtySHD) as GameObject;
			ReplacementFontBlackBoxx = Resources.Load("GUI/SHD/fonts/" + blackBoxxSHD) as GameObject;
		}
		else // HD
		{
			ReplacementAtlasStandard = Resources.Load("GUI/HD/atlas/" + HDAtlasStandard,typeof(UIAtlas)) as UIAtlas;
			ReplacementAtlasOverlays = Resources.Load("GUI/HD/atlas/" + HDAtlasOverlays,typeof(UIAtlas)) as UIAtlas;
			ReplacementAtlasMisc = Resources.Load("GUI/HD/atlas/" + HDAtlasMisc,typeof(UIAtlas)) as UIAtlas;
			
			ReplacementFontRoboto130 = Resources.Load("GUI/HD/fonts/" + roboto130HD) as GameObject;
			ReplacementFontRoboto64 = Resources.Load("GUI/HD/fonts/" + roboto64HD) as GameObject;
			ReplacementFontRoboto50 = Resources.Load("GUI/HD/fonts/" + roboto50HD) as GameObject;
			ReplacementFontRobotoBold74 = Resources.Load("GUI/HD/fonts/" + robotoBold74HD) as GameObject;
			ReplacementFontRobotoBold48 = Resources.Load("GUI/HD/fonts/" + robotoBold48HD) as GameObject;
			ReplacementFontDigital80 = Resources.Load("GUI/HD/fonts/" + digital80HD) as GameObject;
			ReplacementFontBlackDirty = Resources.Load("GUI/HD/fonts/" + blackDirtyHD) as GameObject;
			ReplacementFontBlackBoxx = Resources.Load("GUI/HD/fonts/" + blackBoxxHD) as GameObject;
		}

		// Each reference gets the UIAtlas found on the loaded atlas's object.
		ReferenceAtlasStandard.replacement = ReplacementAtlasStandard.GetComponent<UIAtlas>();
		ReferenceAtlasOverlays.replacement = ReplacementAtlasOverlays.GetComponent<UIAtlas>();
		ReferenceAtlasMisc.replacement = ReplacementAtlasMisc.GetComponent<UIAtlas>();
		
		ReferenceFontRoboto130.replacement = ReplacementFontRoboto130.GetComponent<UIFont>();
		ReferenceFontRoboto64.replacement = ReplacementFontRoboto64.GetComponent<UIFont>();
		ReferenceFontRoboto50.replacement = ReplacementFontRoboto50.GetComponent<UIFont>();
		ReferenceFontRobotoBold74.replacement = ReplacementFontRobotoBold74.GetComponent<UIFont>();
		ReferenceFontRobotoBold48.replacement = ReplacementFontRobotoBold48.GetComponent<UIFont>();
		ReferenceFontDigital80.replacement = ReplacementFontDigital80.GetComponent<UIFont>();
		ReferenceFontBlackDirty.replacement = ReplacementFontBlackDirty.GetComponent<UIFont>();
		ReferenceFontBlackBoxx.replacement = ReplacementFontBlackBoxx.GetComponent<UIFont>();

		// Set only after every link above succeeded, so an exception earlier leaves it false and
		// the next Awake tries again.
		ResolutionSwitchController.IsLoaded = true;
	}

	private void OnDisable()
	{
		if(!ClearOnUnplay)
		{
			return;
		}

		// Builds keep the replacements and the flag when this component is disabled.
		if(!Application.isEditor)
		{
			return;
		}

		ReferenceAtlasStandard.replacement = null;
		ReferenceAtlasOverlays.replacement = null;
		ReferenceAtlasMisc.replacement = null;
		
		ReferenceFontRoboto130.replacement = null;
		ReferenceFontRoboto64.replacement = null;
		ReferenceFontRoboto50.replacement = null;
		ReferenceFontRobotoBold74.replacement = null;
		ReferenceFontRobotoBold48.replacement = null;
		ReferenceFontDigital80.replacement = null;
		ReferenceFontBlackDirty.replacement = null;
		ReferenceFontBlackBoxx.replacement = null;
		
		// Lets a later Awake run the switch again.
		ResolutionSwitchController.IsLoaded = false;
	}
}
