using System;

namespace FentaVan.Extensions
{
    public static class EnumExtensions
    {
        /// <summary>
        /// Reads a stored number as a member of the enum: null counts as 0 (the enum's default), and
        /// a number that no member declares comes back as that number cast to the enum.
        /// </summary>
        public static TEnum ClassifyAs<TEnum>(this int? value)
            where TEnum : struct, Enum
        {
            return (TEnum)Enum.ToObject(typeof(TEnum), value ?? 0);
        }
    }
}
