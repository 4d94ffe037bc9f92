/*
 * Keeps per-product store links parsed from JSON and picks the app's store URL for the running
 * platform. LoadRegionLinks rebuilds the table from a "products" array. Each entry in that array
 * has a "name", a "default" link and any number of links keyed by locale id. GetIOSApplicationUrl
 * returns the link for the device's locale id, or the default link. GetApplicationUrl uses a
 * localized term directly on Android, and on iOS uses a localized product key looked up in the
 * table.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Utils.GameEvents;
using I2.Loc;
using I2.Loc.SimpleJSON;
using UnityEngine;

namespace Assets.Scripts.Managers
{
    public class ProductLinksManager : CommandMonoBehaviour
    {
        /// <summary>
        /// Keyed by each product's "name" value, and filled only by LoadRegionLinks.
        /// </summary>
        private readonly Dictionary<string, ProductLinks> _products = new Dictionary<string, ProductLinks>();

        public void LoadRegionLinks(string json)
        {
            Debug.Log("ProductLinksManager. Parse region links.");

            // Cleared first, so loading again replaces the table rather than merging into it. A
            // name repeated within one JSON makes Add throw.
            _products.Clear();

            JSONNode linksJson = JSON.Parse(json);
            foreach (JSONNode productNode in linksJson["products"].AsArray)
            {
                string productId = (string) productNode["name"];
                string defaultLink = (string) productNode["default"];

                var productLinks = new ProductLinks(defaultLink);

                // Every key other than "name" and "default" is taken as a locale id. For example,
                // {"name":"x","default":"u","de_DE":"v"} gives a default of u and a de_DE link of
                // v.
                foreach (string key in productNode.AsObject.Keys)
                {
                    if (key == "name" || key == "default")
                    {
                        continue;
                    }

                    productLinks.RegionLinks.Add(key, (string) productNode[key]);
                }
                
                _products.Add(productId, productLinks);
            }

            Debug.Log("ProductLinksManager. Region links are parsed. Products count: " + _products.Count);
        }

        public string GetApplicationUrl()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                return LocalizationManager.GetTermTranslation("rating_google_app_store_url");
            }

            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                string productId = LocalizationManager.GetTermTranslation("rating_url_apple_app_store_key_string");
                return GetIOSApplicationUrl(productId);
            }

            // Any platform other than Android or iPhone gets an empty string.
            return string.Empty;
        }

        public string GetIOSApplicationUrl(string productId)
        {
            if (_products.ContainsKey(productId))
            {
                var productLinks = _products[productId];

                // The locale id must match a key exactly: "de_AT" does not fall back to a "de_DE"
                // link, only to DefaultLink.
                return productLinks.RegionLinks.ContainsKey(LanguageHelper.LanguageId)
                    ? productLinks.RegionLinks[LanguageHelper.LanguageId]
                    : productLinks.DefaultLink;
            }

            Debug.Log("ProductLinksManager. Can't find product with id: " + productId);
            return string.Empty;
        }
    }

    /// <summary>
    /// One product's links: a fallback URL plus URLs keyed by device locale id.
    /// </summary>
    public class ProductLinks
    {
        public Dictionary<string, string> RegionLinks;

        public ProductLinks(string defaultLink)
        {
            DefaultLink = defaultLink;
            RegionLinks = new Dictionary<string, string>();
        }

        public string DefaultLink { get; set; }
    }
}
