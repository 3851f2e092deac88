using System.Windows;
namespace Object_Desktop_Manager
{
	public partial class ProductTemplate : ResourceDictionary
	{
		/// <summary>
		/// Code-behind of the dictionary that holds the product list's item template.
		/// </summary>
		public ProductTemplate()
		{
			InitializeComponent();
		}
	}
}
