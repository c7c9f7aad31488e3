/*
 * Turns an object into a JSON string. It loads Newtonsoft.Json from bytes embedded in the
 * resources and calls JsonConvert.SerializeObject(object) through reflection. Any exception,
 * including a failed assembly load, returns an empty string. A missing JsonConvert type also
 * returns an empty string.
 */
using System;
using System.Linq;
using System.Reflection;

namespace GrapeCity.Apps.Tools.SamplesExplorer.Operations
{
    internal static class JsonConvertOps
    {
        internal static string GetWritableSamples(object samples)
        {
            var retValue = "";
            try
            {
                var assembly = Assembly.Load(Properties.Resources.Newtonsoft_Json);
                var converter = assembly.GetType("Newtonsoft.Json.JsonConvert");
                if (converter == null)
                {
                    return "";
                }

                var args = new[] { typeof(object) };
                // Picks the public static, non-generic SerializeObject overload whose only
                // parameter is object; Single throws unless exactly one overload matches, and the
                // catch then yields "".
                var convert = (from c in converter.GetMethods(BindingFlags.Public | BindingFlags.Static)
                               where c.Name.Equals("SerializeObject", StringComparison.InvariantCulture)
                               where c.IsGenericMethod == false
                               where c.GetParameters().Select(a => a.ParameterType).SequenceEqual(args)
                               select c).Single();

                if (convert == null)
                {
                    return "";
                }

                // The method is static, so it is invoked with a null target.
                object result = convert.Invoke(null, new object[] { samples });

                if (result != null)
                {
                    retValue = result.ToString();
                }
            }
            catch
            {
            }

            return retValue;
        }
    }
}
