/*
 * Mirrors a DevExpress grid summary item in a serializable form, with a cast each way that copies
 * the same nine properties, Index included, and turns null into null. A round trip through both
 * casts yields a fresh ASPxSummaryItem holding the copied values, not the original instance.
 */
using DevExpress.Data;
using DevExpress.Web;
using System;

namespace MelriVik.UtileriasDevExpress.Entidades
{
    [Serializable]
    public class ESummaryItem
    {
		public string ShowInColumn { get; set; }
		public string ShowInGroupFooterColumn { get; set; }
		public SummaryItemType SummaryType { get; set; }
		public string FieldName { get; set; }
		public bool Visible { get; set; }
		public string DisplayFormat { get; set; }
		public string ValueDisplayFormat { get; set; }
		public string Tag { get; set; }
		public int Index { get; set; }

		/// <summary>
		/// Every string starts empty while SummaryType and Index keep their type defaults; both
		/// casts overwrite all of them.
		/// </summary>
		public ESummaryItem() { ShowInColumn = ""; ShowInGroupFooterColumn = ""; FieldName = ""; DisplayFormat = ""; ValueDisplayFormat = ""; Tag = ""; }

		public static explicit operator ESummaryItem(ASPxSummaryItem SummaryItem)
		{
			if (SummaryItem == null) return null;
			else return new ESummaryItem()
			{
				DisplayFormat = SummaryItem.DisplayFormat,
				FieldName = SummaryItem.FieldName,
				ShowInColumn = SummaryItem.ShowInColumn,
				ShowInGroupFooterColumn = SummaryItem.ShowInGroupFooterColumn,
				SummaryType = SummaryItem.SummaryType,
				Tag = SummaryItem.Tag,
				ValueDisplayFormat = SummaryItem.ValueDisplayFormat,
				Visible = SummaryItem.Visible,
				Index = SummaryItem.Index
			};
		}

		public static explicit operator ASPxSummaryItem(ESummaryItem SummaryItem)
		{
			if (SummaryItem == null) return null;
			else return new ASPxSummaryItem()
			{
				DisplayFormat = SummaryItem.DisplayFormat,
				FieldName = SummaryItem.FieldName,
				ShowInColumn = SummaryItem.ShowInColumn,
				ShowInGroupFooterColumn = SummaryItem.ShowInGroupFooterColumn,
				SummaryType = SummaryItem.SummaryType,
				Tag = SummaryItem.Tag,
				ValueDisplayFormat = SummaryItem.ValueDisplayFormat,
				Visible = SummaryItem.Visible,
				Index = SummaryItem.Index
			};
        }
	}
}
