/*
 * Maps in-app product Ids to store SKUs read from the XML TextAsset "config" in Resources. The
 * static constructor runs before first use of any member: it strips a byte order mark, reads the
 * Version, collects one IAPIdentifier per item that has a child element named after that version,
 * and fills both Identifiers and the Id-to-SKU table. The lookup methods then read only that
 * table, forward by Id or backward by SKU.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ArgumentException = System.ArgumentException;
using Object = System.Object;
using System.Xml.XPath;
using UnityEngine.UI;
using System.IO;
using System.Xml;

namespace Evolution.IAP
{
    /**
     * Mapper, with unique id and value sku, of the IAP-Item available
     * in the application
     */
    public static class IAPIdentifierDataMapper
    {
        //Mapping table as HashTable:
        // - IAPIdentifierID -> SKU
        public static List<IAPIdentifier> Identifiers;
        static Hashtable _mappingTable;

        static IAPIdentifierDataMapper()
        {
            Debug.Log("Intitialising IAPData");
            var configAsset = (TextAsset) Resources.Load("config", typeof (TextAsset));
            var configDocument = new XmlDocument();
            // A null resolver keeps the parser from fetching any external resources the XML refers
            // to.
            configDocument.XmlResolver = null;
            configDocument.LoadXml(GetTextWithoutBOM(configAsset));
            var version = GetVersionFromConfig(configDocument);
            Debug.Log("Version: " + version);

            _mappingTable = new Hashtable();

            foreach (IAPIdentifier iapIdentifier in (Identifiers = GetIdentifiers(version, configDocument)))
            {
                Debug.Log("Id: "+iapIdentifier);
                // A repeated Id overwrites the earlier SKU in the table, while Identifiers keeps
                // both entries.
                _mappingTable[iapIdentifier.Id] = iapIdentifier.Sku;
            }
        }

        public static List<IAPIdentifier> GetIdentifiers(string Version, XmlDocument document)
        {
            XPathNavigator navigator = document.CreateNavigator();
            XPathExpression expr = navigator.Compile("//IAPIdentifier");
            XPathNodeIterator iterator = navigator.Select(expr);
            Debug.Log("Identifiers: "+iterator.Count);
            var returnValue = new List<IAPIdentifier>();
            while (iterator.MoveNext())
            {
                // The version string is used as a child element name, so the SKU for each item
                // sits under an element named after the config's Version (a name, not an XPath).
                var skus = iterator.Current.SelectChildren(Version, "");
                var sku = skus.MoveNext() ? skus.Current : null;
                    if (sku == null)
                    {
                        Debug.LogWarning("No IAP-Identifier was found for Item in Version: "+Version);
                        continue;
                    }
                IAPIdentifier identifier = new IAPIdentifier();
                identifier.Sku = sku.Value;
                // A missing name attribute gives an empty string, not null.
                identifier.Id = iterator.Current.GetAttribute("name", "");
                returnValue.Add(identifier);
            }
            return returnValue;
        }

        public static string GetTextWithoutBOM(TextAsset textAsset)
        {
            MemoryStream textStream = new MemoryStream(textAsset.bytes);
            // With byte order mark detection on, the reader picks the encoding from a leading mark
            // and drops it from the text, defaulting to UTF-8 otherwise.
            StreamReader reader = new StreamReader(textStream, true);
            string text = reader.ReadToEnd();
            reader.Close();
            textStream.Close();
            return text;
        }
        
        private static string GetVersionFromConfig(XmlDocument document)
        {
            XPathNavigator doc = document.CreateNavigator();
            doc.MoveToRoot();
             XPathNavigator node = doc.SelectSingleNode("//Version");
            var returnValue = node?.Value;
            // Value is the string content of the first Version element anywhere in the document.
            return returnValue ?? "No Valid Version";
        }

        //Method to retrieve all the IAPIdentifier
        public static string[] allProductAvailableIdentifier()
        {
            string[] resultValue = null;
            if (_mappingTable != null)
            {
                resultValue = new string[_mappingTable.Count];
                // The array holds the SKU values, not the Ids, in the Hashtable's unspecified
                // order.
                _mappingTable.Values.CopyTo(resultValue, 0);
            }
            return resultValue;
        }

        public static string stringIdentifierFromIAPIdentifier(IAPIdentifier theIAPIdentifier)
        {
            string identifierString = "";
            if (_mappingTable != null)
            {
                // An Id with no entry yields null rather than the empty default, and a null Id
                // makes the Hashtable indexer throw.
                identifierString = (string) _mappingTable[theIAPIdentifier.Id];
            }
            else
            {
                Debug.Log("No MappingTableFound in IAPIdentifier");
            }

            return identifierString;
        }

        public static IAPIdentifier identifierFromProductKey(string productIdentifierToSearch)
        {
            IAPIdentifier returnIdentifier = new IAPIdentifier(){Id = "Unspecified"};
            foreach (DictionaryEntry iapIdentifier in _mappingTable)
            {
                var key = (string) iapIdentifier.Key;
                var value = (string) iapIdentifier.Value;
                // Every entry is compared with ordinal equality; if several Ids share the SKU the
                // last one enumerated wins, and no match leaves an Id equal to
                // IAPIdentifier.Unspecified.
                if (string.Equals(value, productIdentifierToSearch,StringComparison.Ordinal))
                {
                    returnIdentifier = new IAPIdentifier() {Id = key, Sku = value};
                }
            }
            return returnIdentifier;
        }
    }
}
