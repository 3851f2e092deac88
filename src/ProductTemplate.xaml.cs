using System.Windows;
namespace Object_Desktop_Manager
{
	public partial class ProductTemplate : ResourceDictionary
	{
		/// <summary>
		/// Code-behind for a resource dictionary that is currently empty; it only exists so the
		/// XAML x:Class has a type to bind to.
		/// </summary>
		public ProductTemplate()
		{
		}
	}
}
