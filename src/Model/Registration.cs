/*
 * Holds one product registration record as observable properties: key, name, purchase URL, ID, SKU
 * and expiration date. Each setter goes through Set, which stores the value and raises
 * PropertyChanged only when it differs from the current one.
 */
using System;
using GalaSoft.MvvmLight;

namespace Object_Desktop_Manager.Model
{
	public class Registration : ObservableObject
	{
		/// <summary>
		/// Stays DateTime.MinValue until assigned, and the string fields start as null rather than
		/// empty.
		/// </summary>
		private DateTime _ExpirationDate;
		private string _ProductKey;
		private string _ProductName;
		private string _PurchaseUrl;
		private int _RegistrationId;
		private string _Sku;

		public DateTime ExpirationDate
		{
			get { return _ExpirationDate; }
			set { Set(ref _ExpirationDate, value); }
		}

		public string ProductKey
		{
			get { return _ProductKey; }
			set { Set(ref _ProductKey, value); }
		}

		public string ProductName
		{
			get { return _ProductName; }
			set { Set(ref _ProductName, value); }
		}

		public string PurchaseUrl
		{
			get { return _PurchaseUrl; }
			set { Set(ref _PurchaseUrl, value); }
		}

		public int RegistrationId
		{
			get { return _RegistrationId; }
			set { Set(ref _RegistrationId, value); }
		}

		public string Sku
		{
			get { return _Sku; }
			set { Set(ref _Sku, value); }
		}
	}
}
