/*
 * Builds the app's three scenes on demand. Register hands the host one builder per scene name, and
 * each builder creates the scene's GameObjects and attaches behaviours through Add. Add is the one
 * place that configures a behaviour: it first fills art, style, skin and sound fields, then writes
 * the numbers from a "field=value" string into public fields by reflection. The layout strings are
 * shared constants, so the Menu scene and OfflineScene give their matching screens the same
 * numbers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

// The host's part: the three scenes, built from the app's classes with the values their inspectors would hold.
// Missing art is a blank placeholder texture named for its field.
public static class Scenes
{
	/// <summary>
	/// Names must match the target class's public fields exactly, spelling included (widhtPanel
	/// stays as written), because Add looks each one up with GetField; a name with no such field
	/// leaves it null and SetValue then throws.
	/// </summary>
	const string List = "leftPanel=0.05 topPanel=0 widhtPanel=0.85 heightPanel=0.45 leftRecipePicture=0.1 topRecipePicture=0.09 widthRecipePicture=0.75 heightRecipePicture=0.3 "
		+ "leftRecipeTitle=0.1 topRecipeTitle=0.01 widthRecipeTitle=0.75 heightRecipeTitle=0.08 titleTextSize=40 "
		+ "leftLogo=0.3 topLogo=0.01 widthLogo=0.4 heightLogo=0.1 leftSlogan=0.05 topSlogan=0.12 widthSlogan=0.9 heightSlogan=0.07";
	/// <summary>
	/// Appended to List with a space so that one ApplicationManagerGUI gets both sets; OfflineScene
	/// uses List with its own left, top, width and height instead.
	/// </summary>
	const string Menu = "left=0.05 top=0.2 width=0.9 height=0.7077 topBGNavigation=0.91 leftBGNavigation=0 widthBGNavigation=1 heightBGNavigation=0.09 "
		+ "startLeftHome=0 startLeftSearch=0.2 startLeftFavorite=0.4 startLeftBook=0.6 startLeftAbout=0.8 topButtons=0.91 widthButtons=0.18 heightButtons=0.09 "
		+ "leftNavigationHead=0 topNavigationHead=0.91 widthNavigationHead=0.18 heightNavigationHead=0.008 "
		+ "leftHomePageBtn=0.05 widthHomePageBtn=0.9 heightHomePageBtn=0.08 leftHomePageIcons=0.07 widthHomePageIcons=0.08 heightHomePageIcons=0.06 "
		+ "leftSpace=0.1 topSpace=0.3 widthSpace=0.68 heightSpace=0.1 leftRecommendationText=0.05 widthRecommendationText=0.9 heightRecommndationText=0.05 "
		+ "leftMainWindow=0.1 topMainWindow=0.35 widthMainWindow=0.8 heightMainWindow=0.22 leftExist=0.05 topExist=0.45 widthExist=0.9 heightExist=0.1 "
		+ "leftBtnAddLeft=0 widthBtnAddLeft=0.08 heightBtnAddLeft=0.05 leftBtnAddRight=0.8 widthBtnAddRight=0.08 heightBtnAddRight=0.05";
	const string Navigation = "leftPanelUp=0 topPanelUp=0 widthPanelUp=1 heightPanelUp=0.12 leftBackBtn=0.02 topBackBtn=0.02 widthBackBtn=0.12 heightBackBtn=0.07 "
		+ "leftTitle=0.16 topTitle=0.01 widthTitle=0.68 heightTitle=0.06 leftCategory=0.16 topCategory=0.07 widthCategory=0.68 heightCategory=0.045 "
		+ "leftCategoryTap=0.16 topCategoryTap=0.07 widthCategoryTap=0.68 heightCategoryTap=0.045 leftTopBg=0 topTopBg=0.12 widthTopBg=1 heightTopBg=0.07 "
		+ "leftBg=0 topBg=0.19 widthBg=1 heightBg=0.72 leftRecipeBtn=0 topRecipeBtn=0.12 widthRecipeBtn=0.33 heightRecipeBtn=0.07 "
		+ "leftImageBtn=0.33 topImageBtn=0.12 widthImageBtn=0.33 heightImageBtn=0.07 leftCommentsBtn=0.66 topCommentsBtn=0.12 widthCommentsBtn=0.34 heightCommentsBtn=0.07";
	const string Favorite = "leftFavorite=0.86 topFavorite=0.02 widthFavorite=0.12 heightFavorite=0.07 leftAddToFavMsg=0.1 topAddToFavMsg=0.85 widthAddToFavMsg=0.8 heightAddToFavMsg=0.05";
	const string Text = "left=0.05 top=0.26 width=0.85 height=0.64 leftFontSizeIcon=0.04 topFontSizeIcon=0.195 widthFontSizeIcon=0.1 heightFontSizeIcon=0.055 "
		+ "leftSlider=0.18 topSlider=0.22 widthSlider=0.75 heightSlider=0.005 leftScrollBar=0.18 topScrollBar=0.2 widthScrollBar=0.75 heightScrollBar=0.05 "
		+ "fixedWidthSliderThumb=0.05 fixedHeightSliderThumb=0.04 leftRecText=0 topRecText=0 widthRecText=0.85 heightRecText=0.2 "
		+ "leftRT=0 widthRT=0.5 heightRT=0.04 leftDif=0 widthDif=0.12 heightDif=0.07 heightLine=0.003";
	const string Images = "leftImage=0.05 topImage=0.22 widthImage=0.9 heightImage=0.5 leftBtnLeft=0.04 topBtnLeft=0.76 widthBtnLeft=0.14 heightBtnLeft=0.07 "
		+ "leftBtnRight=0.82 topBtnRight=0.76 widthBtnRight=0.14 heightBtnRight=0.07 leftTextImage=0.35 topTextImage=0.76 widthTextImage=0.3 heightTextImage=0.07";
	const string Comments = "left=0.05 top=0.2 width=0.85 height=0.7";
	const string LoadingBox = "left=0.1 top=0.4 width=0.8 height=0.15";

	/// <summary>
	/// Added to both comment behaviours' colors lists; AddRange appends, so it relies on the empty
	/// list that AddComponent puts into a null public List field.
	/// </summary>
	static readonly List<Color> colors = new List<Color> { new Color(0.9f, 0.3f, 0.2f), new Color(0.2f, 0.6f, 0.3f), new Color(0.2f, 0.4f, 0.8f) };

	/// <summary>
	/// Order fixes the scene numbers: Start is 0 and, being registered first, is loaded by the
	/// host's first frame; Menu is 1 and OfflineScene is 2.
	/// </summary>
	public static void Register()
	{
		Host.RegisterScene("Start", Start);
		Host.RegisterScene("Menu", BuildMenu);
		Host.RegisterScene("OfflineScene", Offline);
	}

	static void Start()
	{
		GameObject scripts = new GameObject("Scripts");
		Add<StartSceneScript>(scripts);
		Add<MenuEngine>(scripts);
		Add<BGImagesGUI>(scripts);
		Add<RecipesInOfflineMode>(scripts, LoadingBox);
	}

	static void BuildMenu()
	{
		GameObject scripts = new GameObject("Scripts");
		// The panel is deactivated before any behaviour is added, so AddComponent sends them no
		// OnEnable, and they run no Start, Update or OnGUI until the object is activated; the
		// manager holds it as DETAILS_PANEL.
		GameObject details = new GameObject("details_panel");
		details.SetActive(false);

		ApplicationManagerGUI manager = Add<ApplicationManagerGUI>(scripts, List + " " + Menu);
		manager.DETAILS_PANEL = details;
		// Nested style settings cannot go through the values string, which reaches only the
		// behaviour's own fields, so they are set on the returned component.
		manager.recipeTitleStyle.wordWrap = true;
		Add<DownloadRecipes>(scripts);
		Add<SearchGUI>(scripts, "textSize=40");
		Add<DownloadAdds>(scripts);
		Add<BooksDetailsScript>(scripts, "leftTitle=0.16 topTitle=0.03 widthTitle=0.68 heightTitle=0.08 leftTopBg=0 topTopBg=0 widthTopBg=1 heightTopBg=0.12 "
			+ "leftBg=0.05 topBg=0.12 widthBg=0.9 heightBg=0.78 leftBackBtn=0.02 topBackBtn=0.02 widthBackBtn=0.12 heightBackBtn=0.07 "
			+ "leftTexture=0.2 topTexture=0.2 widthTexture=0.6 heightTexture=0.45 leftDownloadBook=0.1 topDownloadBook=0.8 widthDownloadBook=0.8 heightDownloadBook=0.08");
		Add<LoadingScriptGUI>(scripts);
		Add<BGImagesGUI>(scripts);
		Add<RecipesInOfflineMode>(scripts, LoadingBox);

		Add<NavigationScriptGUI>(details, Navigation + " " + Favorite);
		Add<DetailsPanelScriptText>(details, Text).textStyle.wordWrap = true;
		Add<DetailsImagesGUI>(details, Images);
		Add<CommentsScript>(details, Comments).colors.AddRange(colors);
		Add<DownloadRecipeDetails>(details);
		Add<DetailsLoading>(details, "left=0.3 top=0.4 width=0.4 height=0.2");
	}

	static void Offline()
	{
		GameObject scripts = new GameObject("Scripts");
		Add<OffModeAppManagerGUI>(scripts, List + " left=0.05 top=0.2 width=0.9 height=0.78").recipeTitleStyle.wordWrap = true;
		Add<OffModeNavigationScriptGUI>(scripts, Navigation);
		Add<OffModeDetailsText>(scripts, Text).textStyle.wordWrap = true;
		Add<OffModeImagesGUI>(scripts, Images);
		Add<OffModeComments>(scripts, Comments).colors.AddRange(colors);
		Add<OffModeBG>(scripts);
		Add<RecipesInOfflineMode>(scripts, LoadingBox);
	}

	// Adds the behaviour, gives its textures, styles, rating pictures, skin and sound placeholder art, then the numbers "field=value ...".
	static T Add<T>(GameObject gameObject, string values = "") where T : MonoBehaviour
	{
		// AddComponent runs first because it gives each null public GUIStyle field an empty style;
		// the GUIStyle branch below dereferences that value and would throw on null.
		T component = gameObject.AddComponent<T>();
		foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			// A texture the behaviour already initialised is kept; only null ones get a
			// placeholder named after the field.
			if (field.FieldType == typeof(Texture2D) && field.GetValue(component) == null)
				field.SetValue(component, Art(field.Name));
			else if (field.FieldType == typeof(GUIStyle))
				((GUIStyle)field.GetValue(component)).normal.background = Art(field.Name);
			else if (field.FieldType == typeof(Texture2D[]))
				field.SetValue(component, Enumerable.Range(0, 11).Select(i => Art(field.Name + "_" + i)).ToArray());
			else if (field.FieldType == typeof(GUISkin))
			{
				GUISkin skin = new GUISkin();
				skin.box.normal.background = Art("skinBox");
				field.SetValue(component, skin);
			}
			else if (field.FieldType == typeof(AudioSource))
				field.SetValue(component, gameObject.AddComponent<AudioSource>());
		}
		// Each space-separated token is split at '='. A token with no '=' has no value part and
		// throws, and the empty default yields no tokens. A name that is listed twice is set
		// twice, so the last value wins.
		foreach (string pair in values.Split(' ', StringSplitOptions.RemoveEmptyEntries))
		{
			FieldInfo field = typeof(T).GetField(pair.Split('=')[0]);
			// InvariantCulture keeps '.' as the decimal point under any locale, and ChangeType
			// converts to the field's own type; for example, "0.7077" becomes 0.7077f for a float
			// field.
			field.SetValue(component, Convert.ChangeType(pair.Split('=')[1], field.FieldType, CultureInfo.InvariantCulture));
		}
		return component;
	}

	static Texture2D Art(string name)
	{
		// The name matters because Texture2D's ToString returns it, so the host's screen dump
		// shows which field each placeholder was made for.
		return new Texture2D(8, 8) { name = name };
	}
}
