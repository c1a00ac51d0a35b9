/*
 * WPF validation rule that rejects text containing any of a fixed set of characters, among them
 * path separators, wildcards, quotes, space and several symbols.
 */
using System;
using System.Linq;
using System.Windows.Controls;

namespace PCB_Client
{
    public class ExcludeValidationRule:ValidationRule
    {
        public override ValidationResult Validate(object value, System        .Globalization.CultureInfo cultureInfo)
        {
            if (value == null)
            {
                return ValidationResult.ValidResult;
            }

            // Any value type is accepted through ToString, unlike the numeric rule's string cast.
            string valueString = value.ToString();
            //非法字符
            if(	!string.IsNullOrWhiteSpace(valueString))
			{
				if(valueString.Contains("\\")||
					valueString.Contains("/")||
					valueString.Contains(":")||
					valueString.Contains("*")||
					valueString.Contains("?")||
					valueString.Contains("\"")||
					valueString.Contains("'")||
					valueString.Contains("<")||
					valueString.Contains(">")||
					valueString.Contains("|")||
					valueString.Contains(" ")||
					valueString.Contains("#")||
					valueString.Contains("$")||
					valueString.Contains("%")||
					valueString.Contains("~")||
					valueString.Contains("&")||
					valueString.Contains("(")||
					valueString.Contains(")")||
					valueString.Contains("^")||
					valueString.Contains("!")||
					valueString.Contains("￥"))
				{
					return new ValidationResult(false, "不能包含下列任何字符空格\\/:*?<>|~#$%^&()!￥'\"");
				}
			}
            return new ValidationResult(true,null);
        }
    }
}
