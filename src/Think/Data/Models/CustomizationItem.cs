/*
 * Customization item whose asset names are derived from bundle, type and id. PrefabName and
 * TextureName both build bundle, slash, the enum member name of Type, underscore, the Id in
 * default hyphenated Guid form, then a prefab or texture postfix constant.
 */
using System;

namespace Think.Data.Models
{
	public class CustomizationItem
	{
		public CustomizationItem()
		{}

		public Guid Id { get; set; }

		public int Type { get; set; }
		public string Name { get; set; }
		public string BundleName { get; set; }

		public CustomizationItemType TypeEnum {
			get { return (CustomizationItemType)Type; }
		}

		public string PrefabName {
			get { return string.Format("{0}/{1}_{2}{3}", BundleName, TypeEnum.ToString(), Id.ToString(), GameConstants.CUSTOMIZATION_POSTFIX_PREFAB); }
		}

		public string TextureName {
			get { return string.Format("{0}/{1}_{2}{3}", BundleName, TypeEnum.ToString(), Id.ToString(), GameConstants.CUSTOMIZATION_POSTFIX_TEXTURE); }
		}

		public string ShirtTextColor { get; set; }
		public string ShirtOutlineColor { get; set; }
		public string SkinColor { get; set; }

	}
}
