/*
 * Hands out one shared StringLibrary of translated text through an instance property, so every
 * LocaleStrings object returns the same resource.
 */
using System;
using NoaFTU.Localization;

namespace NoaFTU
{
    /// <summary>
    /// Provides access to string resources.
    /// </summary>
    public class LocaleStrings
    {
        public LocaleStrings()
        {
           
        }

        /// <summary>
        /// Accessor for String Resource "StringLibrary" class
        /// </summary>
        public StringLibrary StringResource
        {
            get { return stringResources; }
        }

        /// <summary>
        /// Static, so one instance is created and shared by all LocaleStrings objects.
        /// </summary>
        private static StringLibrary stringResources = new StringLibrary();
    }     
}
