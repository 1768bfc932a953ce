/*
 * Classifies the player as paying or non-paying from their purchase history, and picks which
 * in-app SKUs to offer next. GetHighestPurchasedSkuPrice scans the stored purchase XML for the
 * highest base price paid and saves it to PlayerPrefs. GetNextHighestSku then uses isPayingUser
 * and HighestPayAmount to choose SKUs by id range and records HighestNextAmount. Both methods skip
 * their work in creator mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

public class Paying_NonPayingMangaer : Singleton<Paying_NonPayingMangaer> {

	public static event Action OnSalePurchaseUpdate;

	[HideInInspector]public bool isPayingUser=false;
	[HideInInspector]public float HighestPayAmount=0,HighestNextAmount=0;
	[HideInInspector]public bool isShowPopup=false;


	// Use this for initialization
	void Start () {
		HighestPayAmount=PlayerPrefs.GetFloat("HighestPayAmount",0f);
	}

	void RemoveLastSaleValue () {
		if(PlayerPrefs.HasKey ("ThemeSpecialSale_Christmas2016")){
			PlayerPrefs.DeleteKey ("ThemeSpecialSale_Christmas2016");
		}
	}

	public void GetHighestPurchasedSkuPrice(bool isPurchase=false){
		if(!GamePlayUI.withCreator ){
			// An amount stored by an earlier run marks the user as paying even before the XML is
			// read.
			if(HighestPayAmount>0){
				isPayingUser=true;
			}
			XDocument doc = null;
			doc = XMLParser.ParseXML("PurchaseDetails.xml", XMLParser.FileLocation.PersistantResource, true, "None");
			List<XElement> xmlPurchaseData = doc.Root.Descendants("PurchasedProduct").ToList();
			foreach (XElement purchaseData in xmlPurchaseData)
			{
				isPayingUser=true;
				string currSku=purchaseData.Attribute("sku").Value.ToString();
				SkuData val = Singleton<InAppDataManager>.Instance.GetSkuDataForKey(currSku);

				// HighestPayAmount only ever rises here; for purchases with base prices 0.99 and
				// 4.99 it ends at 4.99.
				if(float.Parse(val.baseprice)>HighestPayAmount){
					HighestPayAmount=float.Parse(val.baseprice); 
				}
			}
			// It falls back to 0 only when there is no stored amount and no purchase entry.
			if(!isPayingUser){
				HighestPayAmount=0f;
			}
			PlayerPrefs.SetFloat("HighestPayAmount",HighestPayAmount);

			if(isPurchase && OnSalePurchaseUpdate!=null){
				OnSalePurchaseUpdate();
			}
		}
		}

	public List<SkuData> GetNextHighestSku(){
		List<SkuData> listOfSkus=null;
		if(!GamePlayUI.withCreator ){

			if(isPayingUser){
				// A paying user gets the first SKU in InAppData order with id 14 to 23 priced
				// above their highest payment, together with every SKU in that range at the same
				// price. If no SKU costs more, the two most expensive in the range are offered
				// instead. Non-paying users get ids 12 and 13, and creator mode returns null.
				SkuData Data1 = Singleton<InAppDataManager>.Instance.InAppData.Find(f => float.Parse(f.baseprice) > HighestPayAmount && f.id >= 14 && f.id <= 23);
				if(Data1!=null){
					HighestNextAmount=float.Parse(Data1.baseprice);
					listOfSkus=Singleton<InAppDataManager>.Instance.InAppData.FindAll(f => float.Parse(f.baseprice) == float.Parse(Data1.baseprice) && f.id >= 14 && f.id <= 23).ToList();
					listOfSkus=listOfSkus.OrderBy(f=>f.baseprice).ToList();
				}else{
					listOfSkus=Singleton<InAppDataManager>.Instance.InAppData.FindAll(f => f.id >= 14 && f.id <= 23).ToList();
					listOfSkus=listOfSkus.OrderByDescending(f=>float.Parse(f.baseprice)).Take(2).ToList();
					HighestNextAmount=float.Parse(listOfSkus[0].baseprice);
				}
			}else{
				listOfSkus =Singleton<InAppDataManager>.Instance.InAppData.FindAll(f => f.id >= 12 && f.id <= 13).ToList();
				listOfSkus=listOfSkus.OrderBy(f=>f.baseprice).ToList();
				HighestNextAmount=float.Parse(listOfSkus[0].baseprice);
			}
		}
		return listOfSkus;
	}

	/// <summary>
	/// Shuffles in place and returns the same list: as n walks down from the end, each slot is
	/// swapped with a random slot at or after it.
	/// </summary>
	private List<T> ShuffleGenericList<T>(List<T> list)
	{
		System.Random random = new System.Random();
		// Loops through array
		int n = list.Count;
		T temp;
		temp = default(T);
		while (n >= 1)
		{
			//loops through items
		    n--;
		    var k = random.Next(n, list.Count);
			//swaps objects to shuffle
		    temp = list[k];
		    list[k] = list[n];
		    list[n] = temp;
		}
		return list;
	}
		
	public bool isDisplayResult(){
		if(!GamePlayUI.withCreator ){
		// With ten zeros and ten ones, the picked value is 1, and the result true, about half the
		// time; in creator mode the result is always false.
		List<int> s = new List<int>(){0,1,0,1,0,1,0,1,0,1,0,1,0,1,0,1,0,1,0,1};
		s=ShuffleGenericList (s);
		if(s[UnityEngine.Random.Range(0, s.Count)]==0){
				return false;
		}else{
				return true;
		}
		}
		return false;
}
}
