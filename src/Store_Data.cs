/*
 * Maps the store settings into three tabs (boosts, items and in-app purchases), each a list of
 * nested item classes whose public fields mirror the data. Boost items carry a list of levels with
 * unlock level, price and generic parameters. Purchase items hold per-store ids, and StoreId picks
 * the Google one.
 */
using UnityEngine;
using System.Collections.Generic;

using LitJson;

public class Store_Data : AssetBundleJSONDataLoader<Store_Data>
{
	protected override string ResourcesFileName
	{
		// Composed from FileName, giving AmpsData/StoreSettings.json.
		get { return "AmpsData/" + FileName; }
	}
	
	protected override string FileName
	{
		get { return "StoreSettings.json"; }
	}
    
	protected override void DownloadFile( string fileName, AssetBundleJSONDataLoader<Store_Data>.DataLoaded dataLoadedFun )
	{
        ManagerSingletonPlugins<AmpsWrapper>.Instance.RegisterDownloadFile(fileName, new AmpsWrapperEvent.DataLoaded(dataLoadedFun.Invoke));
	}

	protected override void OnTestData() 
	{
	}

	// Boosts Category Items	
	public JSONTabBoost TabBoosts;

	// Items Category Items
	public JSONTabItems TabItems;

	// Iap Category Items
	public JSONTabIAP TabIAP;

	public class JSONTabBoost
	{
		/// <summary>
		/// No initializer, so Items stays null until something assigns it; the same holds for the
		/// other tabs' lists.
		/// </summary>
		public List<JSONItem> Items;

		public class JSONItem
		{
			public string TypeName;
			public string Icon;
		    public List<JSONLevels> Levels;

            public class JSONLevels
		    {
				public string TitleKey;
				public string DescriptionKey;
				public int UnlockLevel;
				public float ParamFloat_1;
				public float ParamFloat_2;
				public int ParamInt_1;
				public int Price;
		    }
		}
	}

	public class JSONTabItems
	{
		public List<JSONItem> Items;

		public class JSONItem
		{
			public string TypeName;
            public string TitleStringKey;
			public int ItemQuantity;
			public string Icon;
			public int CoinCost;

		}
	}

	public class JSONTabIAP
	{
		public List<JSONItem> Items;


		public class JSONItem
		{
			public string TitleStringKey;
			public int CoinsQuantity;

			public string Icon;

			public string Apple_StoreId;
			public string Google_StoreId;
			public float DefaultPrice;


			public string StoreId // returns the Google Play store id
			{
				get
				{
                    return Google_StoreId;
				}
			}
		}
	}

}
