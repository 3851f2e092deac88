/*
 * Subtracts the converter parameter, parsed as a double, from the bound double, so a bound height
 * of 800 with parameter "100" gives 700; ConvertBack is unsupported.
 */
using System;
using System.Windows;

namespace Object_Desktop_Manager
{
    public class CustomDialogMaxHeightConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var d = (double)value;
            var pD = double.Parse(parameter.ToString());
            return d - pD;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

}
