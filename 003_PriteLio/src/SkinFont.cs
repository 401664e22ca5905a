/*
 * Swaps the fonts used by a set of GUISkins for fonts matching the current locale. SetSkinFont
 * drives it. For any locale other than GLOBAL, it first loads per-locale fonts into m_pSelFont
 * with LoadFont; for GLOBAL, it uses m_pFont directly. SetFont then rewrites the styles of every
 * skin through ChangeFont. Finally, m_pFont is copied into Cached.Fonts.
 */
using UnityEngine;

public class SkinFont : MonoBehaviour
{
	public static string OwnName = "FontLocalizationManager";

	/// <summary>
	/// The fonts that replace matching skin fonts; ChangeFont searches this array.
	/// </summary>
	public Font[] m_pSelFont;

	/// <summary>
	/// The base fonts; their names build the per-locale load paths, and these, not the selected
	/// fonts, are copied into Cached.Fonts.
	/// </summary>
	public Font[] m_pFont;

	public GUISkin[] m_pFontSkin;

	private void SetSkinFont()
	{
		if (localized.local != eLocal.GLOBAL)
			LoadFont();
		localized.bIsFontLoad	=	true;

		switch (localized.local)
		{
			case eLocal.GLOBAL:
			{
				m_pSelFont	=	m_pFont;
				break;
			}

			case eLocal.KOREA:
			{
				Logger.Log("Korean Skin");
				break;
			}
		}
		if( Application.isEditor )
		{
			localized.SetLocalState("Local:"+(int)localized.local);
		}

		SetFont();

		Cached.Fonts = new Font[m_pFont.Length];
		for( int i=0; i<m_pFont.Length; ++i){
			Cached.Fonts[i]	=	m_pFont[i];
		}
	}

	/// <summary>
	/// Allocates m_pSelFont at the size of m_pFont and loads one font per base font from the
	/// locale's folder, named after the base font with a .ttf extension. The editor loads by asset
	/// path under Assets/, while builds go through AssetLoader with the same path minus that
	/// prefix. Cached.Fonts is only allocated here; SetSkinFont fills it.
	/// </summary>
	public void LoadFont()
	{
		int iCount = m_pFont.Length;
		m_pSelFont = new Font[iCount];

		Cached.Fonts = new Font[iCount];
		if (Application.isEditor)
		{
			if (m_pSelFont[0] == null)
			{
				for (int i = 0; i < m_pFont.Length; i++)
					m_pSelFont[i] = (Font)Resources.LoadAssetAtPath("Assets/CharacterCreationAssets/Font/" + localized.attachFolderNameStr[(int)localized.local] + "Font/" + m_pFont[i].name + ".ttf",typeof(Font) );
			}
		}
		else
		{
			if( m_pSelFont[0] == null)
			{
				// '.ttf' extension is used specifically for unity5 compatibility.
				for (int i = 0; i < m_pFont.Length; i++)
					m_pSelFont[i] = (Font)AssetLoader.Load("CharacterCreationAssets/Font/" + localized.attachFolderNameStr[(int)localized.local] + "Font/" + m_pFont[i].name + ".ttf", typeof(Font), true);
			}
		}
	}

	public void SetFont()
	{
		for (int i = 0; i < m_pFontSkin.Length; i++)
		{
			int iMax = m_pFontSkin[i].customStyles.Length;

			m_pFontSkin[i].font = ChangeFont(m_pFontSkin[i].font);
			m_pFontSkin[i].box.font = ChangeFont(m_pFontSkin[i].box.font);
			m_pFontSkin[i].button.font = ChangeFont(m_pFontSkin[i].button.font);
			m_pFontSkin[i].toggle.font = ChangeFont(m_pFontSkin[i].toggle.font);

			// The skin at index eGMFONT keeps its label font.
			if (i != (int)eGUIFONT.eGMFONT)
			{
				m_pFontSkin[i].label.font = ChangeFont(m_pFontSkin[i].label.font);
			}

			m_pFontSkin[i].textField.font = ChangeFont(m_pFontSkin[i].textField.font);
			m_pFontSkin[i].textArea.font = ChangeFont(m_pFontSkin[i].textArea.font);
			m_pFontSkin[i].window.font = ChangeFont(m_pFontSkin[i].window.font);
			m_pFontSkin[i].horizontalSlider.font = ChangeFont(m_pFontSkin[i].horizontalSlider.font);
			m_pFontSkin[i].horizontalSliderThumb.font = ChangeFont(m_pFontSkin[i].horizontalSliderThumb.font);
			m_pFontSkin[i].verticalSlider.font = ChangeFont(m_pFontSkin[i].verticalSlider.font);
			m_pFontSkin[i].verticalSliderThumb.font = ChangeFont(m_pFontSkin[i].verticalSliderThumb.font);
			m_pFontSkin[i].horizontalSlider.font = ChangeFont(m_pFontSkin[i].horizontalSlider.font);
			m_pFontSkin[i].horizontalSliderThumb.font = ChangeFont(m_pFontSkin[i].horizontalSliderThumb.font);
			m_pFontSkin[i].horizontalScrollbarLeftButton.font = ChangeFont(m_pFontSkin[i].horizontalScrollbarLeftButton.font);
			m_pFontSkin[i].horizontalScrollbarRightButton.font = ChangeFont(m_pFontSkin[i].horizontalScrollbarRightButton.font);
			m_pFontSkin[i].verticalScrollbar.font = ChangeFont(m_pFontSkin[i].verticalScrollbar.font);
			m_pFontSkin[i].verticalScrollbarThumb.font = ChangeFont(m_pFontSkin[i].verticalScrollbarThumb.font);
			m_pFontSkin[i].verticalScrollbarUpButton.font = ChangeFont(m_pFontSkin[i].verticalScrollbarUpButton.font);
			m_pFontSkin[i].verticalScrollbarDownButton.font = ChangeFont(m_pFontSkin[i].verticalScrollbarDownButton.font);
			m_pFontSkin[i].scrollView.font = ChangeFont(m_pFontSkin[i].scrollView.font);

			// Custom styles are remapped one by one, up to the count read before the built-in
			// styles changed.
			for (int j = 0; j < iMax; j++)
			{
				m_pFontSkin[i].customStyles[j].font = ChangeFont(m_pFontSkin[i].customStyles[j].font);
			}

		}
	}

	/// <summary>
	/// Returns the first selected font whose name equals the given font's name, or equals it once a
	/// Kor prefix is added to the selected name. For example, a style font named KorX is replaced
	/// by a selected font named X. A null font, or one with no match, is returned unchanged.
	/// </summary>
	private Font ChangeFont(Font font)
	{
		if (font != null)
		{
			for (int i = 0; i < m_pSelFont.Length; i++)
			{
				if (font.name.Equals(m_pSelFont[i].name) || font.name.Equals("Kor" + m_pSelFont[i].name))
				{
					return m_pSelFont[i];
				}
			}
		}
		return font;
	}
}
