/*
 * WPF validation rule that accepts null, rejects text that does not parse as a double, and rejects
 * numbers outside the inclusive range Min to Max. Min and Max default to 0, so until they are set
 * only 0 passes; a non-string value makes the cast throw.
 */
using System.Windows.Controls;

namespace PCB_Client
{
    public class DigitValidationRule : ValidationRule
    {
        public double Min { get; set; }
        public double Max { get; set; }

        public override ValidationResult Validate(object value, System            .Globalization.CultureInfo cultureInfo)
        {
            if (value == null)
            {
                return ValidationResult.ValidResult;
            }

            double result;
            //非数字
            if (!double.TryParse((string)value, out result))
            {
                return new ValidationResult(false, "输入的内容必须为数字！");
            }
            //非区间值
            if (result < Min || result > Max)
            {
                return new ValidationResult(false, "请输入一个值范围在: " + Min + " - " + Max +    ".");
            }
            return new ValidationResult(true, null);
        }

    }
}
