/*
 * Decides whether the device is in a listed country by reading a namespaced XML settings file and
 * checking two values against the entries under its settings node.
 * IsCountryBelongsToEmbargoNations walks from the configuration element to data and then to the
 * settings element. It matches the region part of the current culture against each entry's
 * "country_code", and only on a miss, with a network available, it matches the active SIM's MCC
 * against "mcc". IsNodeValuePresent does both matches. A culture match returns true at once, and
 * any exception raised along the way reaches the caller as an ArgumentException.
 */
using System;
using System.IO.IsolatedStorage;
using System.Xml.Linq;
using Microsoft.Phone.Net.NetworkInformation;
using Nokia.Device.Utilities.Data;

namespace NoaFTU.Utilities
{
    /// <summary>
    /// This class is used to verify the country of operations.
    /// </summary>
    class ConfigurationManager
    {   
        /// <summary>
        /// Function to confirm device country of operations
        /// </summary>
        /// <returns></returns>
        internal static bool IsCountryBelongsToEmbargoNations()
        {
            // Every element lookup below is qualified with this namespace, so elements written
            // without it are not found.
            XNamespace nameSpace = "http://www.s60.com/xml/confml/2";    

            // Stays false unless the MCC check runs and finds a match.
            bool isValueFound = false;
            // Left empty when no SIM data is obtained, which skips the MCC check.
            string simmccvalue = string.Empty;
            
            try
            {
                //open the configuration file
                 XDocument nsconfig = XDocument.Load("nokia-startup-settings.confml");
                
                  //Navigate through xml tree elements
                  if (null != nsconfig)
                  {
                      // If the configuration, data or settings element is missing, the code falls
                      // through to return false without checking anything.
                      XElement configroot = nsconfig.Element(nameSpace + "configuration"  ) ;
                      if ( null != configroot )
                      {
                          XElement dataroot = configroot.Element(nameSpace + "data" );
                          if ( null != dataroot)
                          {
                              //match local culture
                              string[] cultureParts = System.Globalization.CultureInfo.CurrentCulture.Name.Split('-');
                              string currentCountryCode = Array.Find(cultureParts, part => part.Length == 2 && part == part.ToUpperInvariant()) ?? string.Empty;
                              //Check if current country code is present in repository
                              if (IsNodeValuePresent(currentCountryCode, "country_code", dataroot.Element(nameSpace + "nokia-startup-settings"), nameSpace))
                              {
                                  // For example, culture "en-US" or "zh-Hans-CN" gives its region
                                  // part, "US" or "CN". If a settings entry's country_code is that,
                                  // the method returns here. A culture name without a region part
                                  // gives an empty code, which matches no entry.
                                  return true;
                              }
                              else
                              {
                                  // Without a network the SIM is never queried, so the result is
                                  // false even if the SIM's MCC is listed.
                                  if (DeviceNetworkInformation.IsNetworkAvailable)
                                  {
                                      //Get latest MCC details
                                      using (var localManager = new Nokia.Device.Utilities.Core.DeviceManager())
                                      {
                                          SimData simDetails = localManager.GetActiveSimDetails();
                                          // A null SIM result leaves simmccvalue empty, and the
                                          // manager is disposed before the comparison.
                                          if (null != simDetails)
                                              simmccvalue = localManager.GetActiveSimDetails().MCC;
                                      }
                                      //Check if current MCC is present in configuration file
                                      if (!string.IsNullOrEmpty(simmccvalue))
                                          isValueFound = IsNodeValuePresent(simmccvalue, "mcc", dataroot.Element(nameSpace + "nokia-startup-settings"), nameSpace);
                                  }                                                                                            
                              }
                          }
                      }                        
                  }           
            }
            catch (Exception exception)
            {
                // Wraps every failure, including load and parse errors, in an
                // ArgumentException that keeps the original as its inner exception.
                throw new ArgumentException("Unable to load/parse configurration file", exception);
            }

            return isValueFound;
        }

        /// <summary>
        /// Check if node named nodeName has value named nodeValue
        /// </summary>
        /// <param name="nodeValue"></param>
        /// <param name="nodeName"></param>
        /// <param name="settingsNode"></param>
        /// <param name="nameSpace"></param>
        /// <returns></returns>
        private static bool IsNodeValuePresent(string nodeValue, string nodeName, XElement settingsNode, XNamespace nameSpace)
        {
            //No. of countries are small for it, then we wont use Binary search here
            bool result = false;            
            // A missing settings element yields false.
            if(null != settingsNode)
            {
                // Each direct child counts as one entry, and the nodeName sub-element inside it
                // holds the value to compare.
                var childElements = settingsNode.Elements();
                foreach (var element in childElements)
                {
                    if (null != element)
                    {
                        // Only the first sub-element with that name in each entry is checked.
                        var valueElement = element.Element(nameSpace + nodeName);
                        if (null == valueElement || valueElement.Value == null)
                            continue;                   
                        // This is an exact, case-sensitive comparison with no trimming, so "us" or
                        // " US" does not match "US".
                        if (nodeValue == valueElement.Value)
                        {
                            result = true;
                            // Stops scanning at the first matching entry.
                            break;
                        }
                    }
                }
            }           
            return result;
        }
    }
}
