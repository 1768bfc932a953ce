/*
 * Registers the products listed in the purchaserewards XML resource with the store plugin, then
 * connects billing, so the products are already in the list when the connection is made. Each
 * product element's sku becomes its id on every store, its title becomes the display name and its
 * reward text the description, and each product is marked consumable. A product whose id is
 * already registered is updated in place instead of being added a second time. The object must
 * also carry a PurchaseRewardsManager.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Linq;
using System;

[RequireComponent(typeof(PurchaseRewardsManager))]
public class InAppPurchaseManager : Singleton<InAppPurchaseManager>
{
    void Start()
    {
        List<UM_InAppProduct> dynamicSkus = InitInAppSKUs();
        UM_InAppPurchaseManager.InAppProducts.AddRange(dynamicSkus);

        UM_InAppPurchaseManager.Client.Connect();
    }

    private List<UM_InAppProduct> InitInAppSKUs()
    {
        var inapps = new List<UM_InAppProduct>();
        // Precondition: DataFiles/purchaserewards must be a parseable resource, since ReadXML
        // returns null when loading fails.
        XDocument _commandDataReader = XMLReader.ReadXML(XMLLocation.LocalXML, "DataFiles/purchaserewards", ".xml");
        foreach (XElement xmlAtt in _commandDataReader.Descendants("product"))
        {
            var prInapp = ConvertToInAppProduct(xmlAtt);
            // Matching is by id, so an element whose sku repeats a registered product overwrites
            // that product's name, description and price tier.
            var nInApp = UM_InAppPurchaseManager.InAppProducts.Find(x => x.id == prInapp.id);
            if (nInApp != null)
            {
                nInApp.PriceTier = prInapp.PriceTier;
                nInApp.DisplayName = prInapp.DisplayName;
                nInApp.Description = prInapp.Description;
            }else if (prInapp != null &&
                     !UM_InAppPurchaseManager.InAppProducts.Contains(prInapp))
                inapps.Add(prInapp);
        }
        return inapps;
    }

    private UM_InAppProduct ConvertToInAppProduct(XElement element)
    {
        UM_InAppProduct nInApp = new UM_InAppProduct();

        if (element.Attribute("sku") != null)
        {
            string productId = element.Attribute("sku").Value;
            nInApp.id = productId;
            nInApp.AmazonId = productId;
            nInApp.AndroidId = productId;
            nInApp.IOSId = productId;
        }

        if (element.Element("title") != null)
        {
            nInApp.DisplayName = element.Element("title").Value;
        }

        if (element.Element("price") != null)
        {
        }

        if (element.Element("reward") != null)
        {
            nInApp.Description = element.Element("reward").Value;
        }

        //Adding type of store product
        nInApp.Type = UM_InAppType.Consumable;

        return nInApp;
    }

    float tryParseFloat(string val, float defaultResult = 1f)
    {
        float result = defaultResult;
        float.TryParse(val, out result);
        return result;
    }
}
