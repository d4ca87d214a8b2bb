/*
 * Holds a serializable copy of a DevExpress pager page-size item's settings, so they can be stored
 * or passed where the DevExpress object itself is not wanted. Two explicit cast operators copy the
 * same eleven properties one by one, one operator for each direction. Both operators map null to
 * null rather than throwing. ESettingsPager uses the first cast to fill its PageSizeItemSettings.
 */
using DevExpress.Web;
using System;

namespace MelriVik.UtileriasDevExpress.Entidades
{
    [Serializable]
    public class EPageSizeItemSettings
    {

		public string AllItemText { get; set; }
		public bool ShowAllItem { get; set; }
		public string[] Items { get; set; }
		public string Caption { get; set; }
		public PagerPageSizePosition Position { get; set; }
		public bool ShowPopupShadow { get; set; }
		public string Text { get; set; }
		public ImagePosition ImagePosition { get; set; }
		public bool ShowDefaultText { get; set; }
		public string TextFormatString { get; set; }
		public bool Visible { get; set; }

		/// <summary>
		/// Starts the four string properties as empty rather than null; the casts then overwrite
		/// them with whatever the source holds, null included.
		/// </summary>
		public EPageSizeItemSettings() { AllItemText = ""; Caption = ""; Text = ""; TextFormatString = ""; }
		public static explicit operator EPageSizeItemSettings(PageSizeItemSettings PageSizeItemSettings)
		{
			if (PageSizeItemSettings == null) return null;
			else return new EPageSizeItemSettings() {
				AllItemText = PageSizeItemSettings.AllItemText,
				Caption = PageSizeItemSettings.Caption,
				ImagePosition = PageSizeItemSettings.ImagePosition,
				Position = PageSizeItemSettings.Position,
				ShowAllItem = PageSizeItemSettings.ShowAllItem,
				ShowDefaultText = PageSizeItemSettings.ShowDefaultText,
				ShowPopupShadow = PageSizeItemSettings.ShowPopupShadow,
				Text = PageSizeItemSettings.Text,
				TextFormatString = PageSizeItemSettings.TextFormatString,
				Items = PageSizeItemSettings.Items,
				Visible = PageSizeItemSettings.Visible
			};
		}

		/// <summary>
		/// Builds a new DevExpress settings object from these values; it only affects a pager once
		/// a caller assigns it or copies its values onto one.
		/// </summary>
		public static explicit operator PageSizeItemSettings(EPageSizeItemSettings PageSizeItemSettings)
		{
			if (PageSizeItemSettings == null) return null;
			else return new PageSizeItemSettings()
			{
				AllItemText = PageSizeItemSettings.AllItemText,
				Caption = PageSizeItemSettings.Caption,
				ImagePosition = PageSizeItemSettings.ImagePosition,
				Position = PageSizeItemSettings.Position,
				ShowAllItem = PageSizeItemSettings.ShowAllItem,
				ShowDefaultText = PageSizeItemSettings.ShowDefaultText,
				ShowPopupShadow = PageSizeItemSettings.ShowPopupShadow,
				Text = PageSizeItemSettings.Text,
				TextFormatString = PageSizeItemSettings.TextFormatString,
				Items = PageSizeItemSettings.Items,
				Visible = PageSizeItemSettings.Visible
			};
		}
	}
}
