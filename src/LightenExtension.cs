/*
 * Returns a brush that is a lightened version of the accent brush held by the view model resolved
 * from the IoC container. The lightening goes through HslColor.Lighten(Amount) and is converted
 * back to RGB.
 */
using System;
using System.Windows.Markup;
using System.Windows.Media;
using GalaSoft.MvvmLight.Ioc;

namespace Object_Desktop_Manager
{
    [MarkupExtensionReturnType(typeof(SolidColorBrush))]
    public class LightenExtension : MarkupExtension
    {
        public SolidColorBrush Source { get; set; }
        public double Amount { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            MainViewModel mainViewModel = SimpleIoc.Default.GetInstance<MainViewModel>();
            // Any Source set in XAML is replaced here, so the base color is the accent brush for
            // every use of this extension.
            Source = mainViewModel.WindowsAccentBrush;
            return new SolidColorBrush(new HslColor(Source.Color).Lighten(Amount).ToRgb());
        }
    }
}
