namespace Braredex.AppServer
{
    using System;
    using System.Linq;
    using System.Text;

    using UnityEngine;

    public class AppMappedLinkConverter
    {

        /// <summary>
        /// Links without a leading tilde come back unchanged. A null link throws, and a tilde link
        /// must contain :// or the Substring calls throw.
        /// </summary>
        public string TryConvertMinimizeLinkToNormal(string link)
        {
            if (!link.StartsWith("~")) {
                return link;
            }

            string scheme = link.Substring(link.IndexOf("~") + 1, link.IndexOf(":") - 1);

            string host = string.Empty,
                parameters = string.Empty;

            if (link.Contains("?")) {
                // The host is the text between :// and the first ?, and the parameters are
                // everything after that ?.
                host = link.Substring(link.IndexOf("://") + 3, link.IndexOf("?") - link.IndexOf("://") - 3);
                parameters = link.Substring(link.IndexOf("?") + 1, link.Length - link.IndexOf("?") - 1);
            } else {
                host = link.Substring(link.IndexOf("://") + 3, link.Length - link.IndexOf("://") - 3);
            }

            return BuildLink(scheme, host, parameters);
        }

        private string BuildLink(string minimizedScheme, string minimizedHost, string minimizedParameters)
        {
            var builder = new StringBuilder();

            builder.Append(ConvertMappedSchemeToNormal(minimizedScheme));
            builder.Append("://");
            builder.Append(ConvertMappedHostToNormal(minimizedHost));

            // An empty parameter string adds no ? at all.
            if (!string.IsNullOrEmpty(minimizedParameters)) {
                builder.Append("?");
                builder.Append(ConvertMappedParametersToNormal(minimizedParameters));
            }

            return builder.ToString();
        }

        private string ConvertMappedHostToNormal(string mappedHost)
        {
            // Matches the whole host string, so a host with any extra text falls through to the
            // warning.
            switch (mappedHost)
            {
                case "l":
                    return "level";
                case "c":
                    return "chapter";
                case "lang":
                    return "languages";
                case "lc":
                    return "locale";
                case "r":
                    return "reports";
                case "cp":
                    return "characterpicker";
                case "s":
                    return "settings";
                case "pc":
                    return "phonecall";
                case "pw":
                    return "paywall";
                case "i":
                    return "invite";
            }
            
            // Returning the input unchanged keeps unknown codes in the rebuilt link.
            Debug.LogWarning("Failed converting mapped host");

            return mappedHost;
        }

        private string ConvertMappedSchemeToNormal(string mappedScheme)
        {
            // Example: as becomes apps and a becomes app; any other scheme is logged and kept.
            switch (mappedScheme)
            {
                case "as":
                    return "apps";
                case "a":
                    return "app";
            }
            
            Debug.LogWarning("Failed converting mapped scheme");

            return mappedScheme;
        }

        private string ConvertMappedParametersToNormal(string mappedParameters)
        {
            // Splits on the first = only and treats the rest of the string as one value, so the
            // string must contain = or Substring throws. Example: f=_l becomes focus=_last.
            var key = mappedParameters.Substring(0, mappedParameters.IndexOf("="));
            var value = mappedParameters.Substring(mappedParameters.IndexOf("=") + 1, mappedParameters.Length -  mappedParameters.IndexOf("=") - 1);

            key = ConvertMappedKeyFromParametersToNormal(key);
            value = ConvertMappedValueFromParametersToNormal(value);
            
            return key + "=" + value;
        }
        
        private string ConvertMappedKeyFromParametersToNormal(string mappedKey)
        {
            // Keys are case-sensitive: sD maps to sourceDetails while s maps to switch.
            switch (mappedKey)
            {
                case "o":
                    return "open";
                case "f":
                    return "focus";
                case "h":
                    return "highlight";
                case "u":
                    return "unlock";
                case "c":
                    return "chapter";
                case "t":
                    return "type";
                case "s":
                    return "switch";
                case "sD":
                    return "sourceDetails";
                case "id":
                    return "purchaseId";
                case "v":
                    return "showVideo";
                case "b":
                    return "autoBuy";
                case "n":
                    return "number";
            }
            
            Debug.LogWarning("Failed converting mapped key from parameters");

            return mappedKey;
        }

        private string ConvertMappedValueFromParametersToNormal(string mappedValue)
        {
            // Only whole values are mapped; any other value, such as a number, is logged and
            // passed through.
            switch (mappedValue)
            {
                case "_r":
                    return "_recent";
                case "_l":
                    return "_last";
                case "c":
                    return "chapter";
                case "l":
                    return "level";
                case "a":
                    return "all";
                case "s":
                    return "start";
                case "e":
                    return "end";
            }
            
            Debug.LogWarning("Failed converting mapped value from parameters");

            return mappedValue;
        }
    }
}
