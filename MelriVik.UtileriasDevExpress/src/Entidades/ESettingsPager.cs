/*
 * Captures a Bootstrap grid's pager settings as a serializable snapshot. The single cast reads
 * each pager property and builds the whole tree in one call. For the nested summary and page-size
 * parts, it hands off to the casts of ESummaryProperties and EPageSizeItemSettings. Unlike the
 * other entity types, it converts in one direction only: no operator here turns it back into pager
 * settings.
 */
using DevExpress.Web;
using DevExpress.Web.Bootstrap;
using System;
using static System.Net.Mime.MediaTypeNames;

namespace MelriVik.UtileriasDevExpress.Entidades
{
    /// <summary>
    /// Serialization relies on the nested Summary and PageSizeItemSettings types also being marked
    /// Serializable; a nested type without the attribute would make serializing this object fail.
    /// </summary>
    [Serializable]
    public class ESettingsPager
    {
		public string CurrentPageNumberFormat { get; set; }
		public bool ShowDefaultImages { get; set; }
		public bool ShowSeparators { get; set; }
		public GridViewPagerMode Mode { get; set; }
		public System.Web.UI.WebControls.PagerPosition Position { get; set; }
		public bool AlwaysShowPager { get; set; }
		public PagerEllipsisMode EllipsisMode { get; set; }
		public bool EnableAdaptivity { get; set; }
		public int NumericButtonCount { get; set; }
		public string PageNumberFormat { get; set; }
		public bool ShowNumericButtons { get; set; }
		public bool ShowDisabledButtons { get; set; }
		public bool Visible { get; set; }
		public ESummaryProperties Summary { get; set; }
		public EPageSizeItemSettings PageSizeItemSettings { get; set; }
		/// <summary>
		/// Only the two format strings start empty; Summary and PageSizeItemSettings stay null
		/// until set, so code reading a constructed instance must allow for that.
		/// </summary>
		public ESettingsPager() { CurrentPageNumberFormat = ""; PageNumberFormat = ""; }

		public static explicit operator ESettingsPager(BootstrapGridViewPagerSettings BootstrapGridViewPagerSettings)
		{
			if (BootstrapGridViewPagerSettings == null) return null;
			else return new ESettingsPager()
			{
				ShowNumericButtons = BootstrapGridViewPagerSettings.ShowNumericButtons,
				Summary = (ESummaryProperties)BootstrapGridViewPagerSettings.Summary,
				Visible = BootstrapGridViewPagerSettings.Visible,
				AlwaysShowPager = BootstrapGridViewPagerSettings.AlwaysShowPager,
				CurrentPageNumberFormat = BootstrapGridViewPagerSettings.CurrentPageNumberFormat,
				EllipsisMode = BootstrapGridViewPagerSettings.EllipsisMode,
				EnableAdaptivity = BootstrapGridViewPagerSettings.EnableAdaptivity,
				Mode = BootstrapGridViewPagerSettings.Mode,
				NumericButtonCount = BootstrapGridViewPagerSettings.NumericButtonCount,
				PageNumberFormat = BootstrapGridViewPagerSettings.PageNumberFormat,
				PageSizeItemSettings = (EPageSizeItemSettings)BootstrapGridViewPagerSettings.PageSizeItemSettings,
				Position = BootstrapGridViewPagerSettings.Position,
				ShowDefaultImages = BootstrapGridViewPagerSettings.ShowDefaultImages,
				ShowDisabledButtons = BootstrapGridViewPagerSettings.ShowDisabledButtons,
				ShowSeparators = BootstrapGridViewPagerSettings.ShowSeparators
			};
		}
	}
}
