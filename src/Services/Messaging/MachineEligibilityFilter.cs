using Common.Model;
using Common.Model.Messaging;
using Common.Utilities.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.Data.Xml.Dom;
using Windows.System.UserProfile;

namespace Common.Services.Messaging
{
    /// <summary>
    /// Static helper to judge whether a machine is eligible to have a sections to show or a message to process
    /// according to the information of current machine.
    /// </summary>
    public static class MachineEligibilityFilter
    {
        /// <summary>
        /// Check whether a section is eligble on machine that has a specified machine information
        /// </summary>
        /// <param name="section"></param>
        /// <param name="machineInformtion"></param>
        /// <returns>false if does not meet condition</returns>
        public static bool IsSectionEligible(ISection section, MachineInformation machineInformtion, IEnumerable<HideSectionType> sectionHideList)
        {
            // A section stays eligible unless a hide rule for its ID matches this machine; with no
            // matching rule, or a null argument, the result is true.
            bool isEligble = true;
            bool brandRestricted = false;
            bool contryRestricted = false;
            bool isMatchBrand = false;
            bool isMatchCountryCode = false;

            if (section != null && machineInformtion != null && sectionHideList != null && sectionHideList.Any())
            {
                var sectionHideRuless = sectionHideList.Where((s) =>
                {
                    return s.SectionId.Equals(section.ID, StringComparison.OrdinalIgnoreCase);
                });

                if (sectionHideRuless != null && sectionHideRuless.Any())
                {
                    foreach (var item in sectionHideRuless)
                    {
                        //This for 'brand' filter
                        if (isEligble && item.Brand != MachineInformation.BrandType.None && machineInformtion.Brand != MachineInformation.BrandType.None)
                        {
                            brandRestricted = true;
                            if (machineInformtion.Brand == item.Brand)
                            {
                                isMatchBrand = true;
                                //Not break here to verify whether the section is eligble with all restrictions
                            }
                        }

                        //This for 'CounterCode' filter
                        if (isEligble && !String.IsNullOrWhiteSpace(item.Country) && !String.IsNullOrWhiteSpace(machineInformtion.CountryCode))
                        {
                            contryRestricted = true;
                            if (item.Country.Equals(machineInformtion.CountryCode, StringComparison.OrdinalIgnoreCase))
                            {
                                isMatchCountryCode = true;
                                //Not break here to verify whether the section is eligble with all restrictions
                            }
                        }

                    }
                }
            }
            // Both kinds of restriction were seen: the section is hidden only when some rule
            // matched the brand and some rule matched the country, even if those were different
            // rules. For example, rule A with brand X and rule B with country "us" together hide
            // it on an X machine in the US.
            if (brandRestricted && contryRestricted != false)
            {
                isEligble = !isMatchBrand || !isMatchCountryCode;
            }
            else if (brandRestricted)
            {
                isEligble = !isMatchBrand;
            }
            else if (contryRestricted)
            {
                isEligble = !isMatchCountryCode;
            }

            return isEligble;
        }

        /// <summary>
        ///  Check whether a subscription Channel is eligible on machine by checking the brand(type) and country-code
        /// </summary>
        /// <param name="channel">Channenl to be check</param>
        /// <param name="machineInformation">machine information</param>
        /// <returns>false if a channel not eligible on current machine</returns>
        public static bool IsChannelEligible(SubscriptionChannel channel, MachineInformation machineInformation)
        {
            // Starts false so that a null channel or null machine information is never eligible.
            bool isEligible = false;
            if (channel != null && machineInformation != null)
            {
                isEligible = true;


                //Checking brand
                if (channel.Brand != MachineInformation.BrandType.None)
                {
                    isEligible = isEligible && channel.Brand.Equals(machineInformation.Brand);
                }

                //Checking countryCode
                if (!String.IsNullOrWhiteSpace(channel.Country))
                {
                    isEligible = isEligible && channel.Country.Equals(machineInformation.CountryCode, StringComparison.OrdinalIgnoreCase);
                }
            }
            return isEligible;
        }

        /// <summary>
        /// Verifies that the particular message is eligble on the current machine
        /// </summary>
        /// <param name="message">message to be verified</param>
        /// <returns>(true) if the message is valid and its sub-objects (ex. content) are also valid</returns>
        public static bool IsMessageEligible(EvritraMessage message, MachineInformation machineInformation)
        {
            // Every filter list present must contain a matching, non-excluded entry. Each check
            // short-circuits once one fails.
            bool isMatched = false;

            //Already checking validation of an message in this method
            if (message != null && message.IsValid())
            {

                isMatched = true;

                //We need to filter the eligible content regardless the eligibility of current systme, case ACTION message has filter too.
                if (message.MessageFilter != null)
                {
                    #region Checking message eligibility with current machine spec.
                    /******** Apply the .Eligible the First Approach -- Meet ALL Requirement *********/

                    //Valid message does not meet the Brand requirement
                    //if there is no matched brand, wither message have None value or not 
                    if (isMatched && message.MessageFilter.BrandList != null && message.MessageFilter.BrandList.Any())
                    {
                        // This changes the message in place: None entries are removed from its
                        // brand list before matching, so a list holding only None accepts every
                        // brand.
                        message.MessageFilter.BrandList.RemoveAll(x => x.Value.Equals(MachineInformation.BrandType.None));
                        // The brand check, unlike the others, runs even when the machine brand is
                        // None. In that case the pruned list matches nothing unless it is empty.
                        var matchedBrand = message.MessageFilter.BrandList.FirstOrDefault(x => x.Value.Equals(machineInformation.Brand) && (x.Exclude.Equals(false)));
                        isMatched = isMatched && (matchedBrand != null || !message.MessageFilter.BrandList.Any());
                    }

                    //Valid message does not meet the Sub Brand requirement
                    if (isMatched && message.MessageFilter.SubBrandList != null && message.MessageFilter.SubBrandList.Any() && (!String.IsNullOrWhiteSpace(machineInformation.SubBrand)))
                    {
                        var matchedSubBrand = message.MessageFilter.SubBrandList.FirstOrDefault(x => x.Value.Equals(machineInformation.SubBrand, StringComparison.OrdinalIgnoreCase) && (x.Exclude.Equals(false)));
                        isMatched = isMatched && (matchedSubBrand != null);
                    }

                    //Valid message does not meet the CountryCode requirement
                    if (isMatched && message.MessageFilter.CountryList != null && message.MessageFilter.CountryList.Any() && (!String.IsNullOrWhiteSpace(machineInformation.CountryCode)))
                    {
                        var matchedCountryCode = message.MessageFilter.CountryList.FirstOrDefault(x => x.Value.Equals(machineInformation.CountryCode, StringComparison.OrdinalIgnoreCase) && (x.Exclude.Equals(false)));
                        isMatched = isMatched && (matchedCountryCode != null);
                    }

                    //Valid message does not meet the Family requirement
                    if (isMatched && message.MessageFilter.FamilyList != null && message.MessageFilter.FamilyList.Any() && (!String.IsNullOrWhiteSpace(machineInformation.Family)))
                    {
                        var matchedFamily = message.MessageFilter.FamilyList.FirstOrDefault(x => x.Value.Equals(machineInformation.Family, StringComparison.OrdinalIgnoreCase) && (x.Exclude.Equals(false)));
                        isMatched = isMatched && (matchedFamily != null);
                    }

                    //Valid message does not meet the Language requirement
                    if (isMatched && message.MessageFilter.LangList != null && message.MessageFilter.LangList.Any() && (!String.IsNullOrWhiteSpace(machineInformation.Locale)))
                    {
                        // Language entries are plain strings with no Exclude flag, and must equal
                        // the whole locale, ignoring case.
                        var matchedLang = message.MessageFilter.LangList.FirstOrDefault(x => x.Equals(machineInformation.Locale, StringComparison.OrdinalIgnoreCase));
                        isMatched = isMatched && (matchedLang != null);
                    }

                    //Valid message does not meet the Machine Type requirement
                    if (isMatched && message.MessageFilter.MtmList != null && message.MessageFilter.MtmList.Any() && (!String.IsNullOrWhiteSpace(machineInformation.MTM)))
                    {
                        var matchedMtm = message.MessageFilter.MtmList.FirstOrDefault(x => x.Value.Equals(machineInformation.MTM, StringComparison.OrdinalIgnoreCase) && (x.Exclude.Equals(false)));
                        isMatched = isMatched && (matchedMtm != null);
                    }
                    /************* End Checking message eligibility*******************/
                    #endregion
                }
            }        //message is null return false
            return isMatched;
        }

        /// <summary>
        /// Within a filtered marssage, filter out the contnet (within the brodings) with matched language for the system's current language
        /// </summary>
        /// <param name="message">The filtered message</param>
        /// <returns></returns>
        public static EvritraMessage FilterMessageContentLanguages(EvritraMessage message)
        {
            // Tile and toast are handled in separate try blocks, so bad tile XML still lets the
            // toast be filtered. A tile failure is swallowed without logging and leaves that
            // content unchanged.
            if (message != null && message.MessageContent != null)
            {
                XmlDocument tileXmlDocument = null;
                XmlDocument toastXmlDocument = null;
                string tileXmlString = message.MessageContent.Tile != null ? message.MessageContent.Tile.InnerContent : null;
                string toastXmlString = message.MessageContent.Toast != null ? message.MessageContent.Toast.InnerContent : null;

                try
                {
                    if (!string.IsNullOrWhiteSpace(tileXmlString))
                    {
                        tileXmlDocument = new XmlDocument();
                        tileXmlDocument.LoadXml(tileXmlString);
                        XmlDocument tileXmlDocuemnt_LanguageFixed = FilterBindingsByLanguage(tileXmlDocument, "tile");
                        tileXmlString = tileXmlDocuemnt_LanguageFixed.GetXml();

                        // Only written back after a successful load and filter, so invalid XML is
                        // kept as received.
                        message.MessageContent.Tile.InnerContent = tileXmlString;
                    }
                }
                catch (Exception exTile)
                {
                }

                try
                {

                    if (!string.IsNullOrWhiteSpace(toastXmlString))
                    {
                        toastXmlDocument = new XmlDocument();
                        toastXmlDocument.LoadXml(toastXmlString);
                        XmlDocument toastXmlDocuemnt_LanguageFixed = FilterBindingsByLanguage(toastXmlDocument, "toast");
                        toastXmlString = toastXmlDocuemnt_LanguageFixed.GetXml();

                        message.MessageContent.Toast.InnerContent = toastXmlString;
                    }

                }

                catch (Exception extoast)
                {
                    Logger.Log(LogSeverity.Exception, "Error while loading xml doc", extoast);
                }
            }
            return message;
        }

        private static XmlDocument FilterBindingsByLanguage(XmlDocument elementDocument, string elementType)
        {
            // The lang attribute is lowercased inside the XPath, and the prefix is lowercased
            // before formatting, so the match ignores case. For example, "EN-us" matches the
            // prefix "en".
            var langPrefixPredicateFormat = "starts-with(translate(@lang, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz'),  '{0}')";
            var bindingXpathFormat = "//binding[{0}]";
            var wrapperXmlFormat = "<{0}><visual>{1}</visual></{0}>";


            // Last-resort language used only when no preferred language matches and every binding
            // has a lang attribute.
            var fallbackLanguage = "en";

            IReadOnlyList<string> systemLanguages = GlobalizationPreferences.Languages;

            try
            {
                if (systemLanguages != null && systemLanguages.Any())
                {
                    IXmlNode matchedBindingElement = null;

                    // Preferred languages are tried in the user's order; the first one with any
                    // matching binding wins.
                    foreach (string systemLanguage in systemLanguages)
                    {
                        try
                        {
                            // The language tag is cut to a prefix for the starts-with match. A
                            // two-part tag like "en-US" gives "en", and three or more parts like
                            // "zh-Hans-CN" give "zh-Hans".
                            string languagePrefix = systemLanguage ?? string.Empty;

                            if (!string.IsNullOrWhiteSpace(systemLanguage) && systemLanguage.Contains("-"))
                            {
                                var splitedArray = systemLanguage.Split(new char[] { '-' });
                                if (splitedArray != null && splitedArray.Length > 0 && splitedArray.Length <= 2)
                                {
                                    languagePrefix = splitedArray[0];
                                }
                                else if (splitedArray != null && splitedArray.Length > 0 && splitedArray.Length >= 3)
                                {
                                    languagePrefix = splitedArray[0] + "-" + splitedArray[1];
                                }
                            }

                            var langPredicate = String.Format(langPrefixPredicateFormat, languagePrefix.ToLowerInvariant());


                            var finalXpath = String.Format(bindingXpathFormat, langPredicate);

                            var matchedBindingNode = elementDocument.SelectSingleNode(finalXpath);

                            if (matchedBindingNode != null)
                            {
                                matchedBindingElement = matchedBindingNode;
                                break;
                            }

                        }
                        catch (Exception ex)
                        {

                        }
                    }

                    if (matchedBindingElement == null)
                    {
                        // Next fallback: a binding with no lang attribute, treated as language
                        // neutral, is preferred over the default language.
                        var firstBindingNodeWithoutLangAttr = elementDocument.GetElementsByTagName("binding").FirstOrDefault((x) =>
                        {
                            return x.Attributes.GetNamedItem("lang") == null;
                        });

                        matchedBindingElement = firstBindingNodeWithoutLangAttr;

                        if (matchedBindingElement == null)
                        {
                            var fallbackLangPredicate = String.Format(langPrefixPredicateFormat, fallbackLanguage);

                            var fallbackXpath = String.Format(bindingXpathFormat, fallbackLangPredicate);

                            var matchedDefaultBindingNode = elementDocument.SelectSingleNode(fallbackXpath);

                            matchedBindingElement = matchedDefaultBindingNode;
                        }
                    }

                    //Return the wrapped Xml doc with adapted Language binding node
                    if (matchedBindingElement != null)
                    {
                        var newElementDocument = new XmlDocument();

                        // The document is rebuilt around the single chosen binding, as
                        // <type><visual>binding</visual></type>. Any other attributes or children
                        // of the original root and visual elements are dropped.
                        string wrappedVisualContentString = String.Format(wrapperXmlFormat, elementType, matchedBindingElement.GetXml());

                        if (wrappedVisualContentString != null)
                        {
                            newElementDocument.LoadXml(wrappedVisualContentString);
                            if (newElementDocument != null)
                            {
                                elementDocument = newElementDocument;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }

            // If nothing matched or any step threw, the original document is returned unchanged.
            return elementDocument;
        }


    }
}
