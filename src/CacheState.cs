/*
 * Captures the main window's size and copies of the view model's three product lists into one
 * plain object. The parameterless constructor leaves every member at its default, and the window
 * constructor fills in only what is present.
 */
using System.Collections.Generic;
using System.Linq;
using Object_Desktop_Manager.Model;

namespace Object_Desktop_Manager
{
    public class CacheState
    {
        public int MainWindow_Width { get; set; }
        public int MainWindow_Height { get; set; }
        public List<Product> PrimaryProducts { get; set; }
        public List<Product> SecondaryProducts { get; set; }
        public List<Product> LegacyProducts { get; set; }

        public CacheState()
        {
        }

        public CacheState(MainWindow window)
        {
            if (window != null)
            {
                MainWindow_Height = (int) window.Height; MainWindow_Width = (int) window.Width;

                if (window.Vm != null)
                {
                    // ToList builds a new list, so later changes to the view model's collections
                    // don't change this snapshot. A null collection stays null.
                    PrimaryProducts = window.Vm.PrimaryProducts?.ToList();
                    SecondaryProducts = window.Vm.SecondaryProducts?.ToList();
                    LegacyProducts = window.Vm.LegacyProducts?.ToList();
                } 
            }
        }
    }
}
