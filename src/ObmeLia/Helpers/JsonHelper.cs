using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObmeLia.Models;

namespace ObmeLia.Helpers
{
    public static class JsonHelper
    {
        /// <summary>
        /// Updates the is_toggled value in the specified element identified by id.
        /// </summary>
        /// <param name="jsonString">The JSON string to update.</param>
        /// <param name="parameters">The parameters for updating the JSON.</param>
        /// <returns>The updated JSON string.</returns>
        public static string UpdateJson(string jsonString, RoutineCommandParameter parameters)
        {
            try
            {
                var jsonArray = JArray.Parse(jsonString);

                foreach (var element in jsonArray)
                {
                    if (element["id"]?.ToString() == parameters.ControlId)
                    {
                        var settings = element["settings"];
                        if (settings != null && settings["is_toggled"] != null)
                        {
                            settings["is_toggled"] = !parameters.IsToggled; // Toggle the value
                        }
                        break;
                    }
                }

                return jsonArray.ToString(Newtonsoft.Json.Formatting.Indented);
            }
            catch (JsonException ex)
            {
                // Handle JSON parsing errors
                throw new ArgumentException("Invalid JSON format", ex);
            }
            catch (Exception ex)
            {
                // Handle other potential errors
                throw new Exception("Error processing JSON", ex);
            }
        }
    }
}
