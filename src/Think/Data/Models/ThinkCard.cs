/*
 * Describes one card by its type, stored as an int, a string associated id, a static flag and a
 * blueprint id.
 */
using System;

namespace Think.Data.Models
{
    public class ThinkCard
    {
        public ThinkCardType CardType
        {
            get { return (ThinkCardType)CardTypeEnum; }
            set { CardTypeEnum = (int)value; }
        }
        public int CardTypeEnum { get; set; }
        public string AssociatedId { get; set; }
        public bool CardIsStatic { get; set; }
        public Guid CardBlueprintId { get; set; }
    }
}
