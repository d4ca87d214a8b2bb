/*
 * Keeps the text and position settings of a pager summary in a serializable object. It has one
 * cast from the DevExpress SummaryProperties and one back, both copying the same eight properties
 * and returning null for null. ESettingsPager converts its Summary through the first cast.
 */
using DevExpress.Web;
using System;

namespace MelriVik.UtileriasDevExpress.Entidades
{
    [Serializable]
    public class ESummaryProperties
    {
		public string AllPagesText { get; set; }
		public PagerButtonPosition Position { get; set; }
		public string EmptyText { get; set; }
		public ImagePosition ImagePosition { get; set; }
		public bool ShowDefaultText { get; set; }
		public string TextFormatString { get; set; }
		public string Text { get; set; }
		public bool Visible { get; set; }

		/// <summary>
		/// Text is not set here, so a freshly constructed instance has Text null while the other
		/// three strings are empty.
		/// </summary>
		public ESummaryProperties() { AllPagesText = ""; EmptyText = ""; TextFormatString = ""; }

		public static explicit operator ESummaryProperties(SummaryProperties SummaryProperties)
		{
			if (SummaryProperties == null) return null;
			else return new ESummaryProperties()
			{
				TextFormatString = SummaryProperties.TextFormatString,
				ShowDefaultText = SummaryProperties.ShowDefaultText,
				Position = SummaryProperties.Position,
				ImagePosition = SummaryProperties.ImagePosition,
				AllPagesText = SummaryProperties.AllPagesText,
				EmptyText = SummaryProperties.EmptyText,
				Visible = SummaryProperties.Visible,
				Text = SummaryProperties.Text
			};
		}

		public static explicit operator SummaryProperties(ESummaryProperties SummaryProperties)
		{
			if (SummaryProperties == null) return null;
			else return new SummaryProperties()
			{
				TextFormatString = SummaryProperties.TextFormatString,
				ShowDefaultText = SummaryProperties.ShowDefaultText,
				Position = SummaryProperties.Position,
				ImagePosition = SummaryProperties.ImagePosition,
				AllPagesText = SummaryProperties.AllPagesText,
				EmptyText = SummaryProperties.EmptyText,
				Text = SummaryProperties.Text,
				Visible = SummaryProperties.Visible
			};
		}
	}
}
