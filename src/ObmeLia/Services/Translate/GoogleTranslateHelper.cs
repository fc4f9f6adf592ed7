/*
 * Translates English text into the current UI language, and returns the input unchanged for blank
 * text, an English UI or a failed lookup. It checks a size-limited in-memory cache first, then a
 * Realm table under the same key, and queries the remote endpoint only when both miss. A
 * successful remote result is written to both caches, so repeat calls skip the network.
 */
using System.Net.Http.Json;
using System.Text.Json.Serialization;
using Microsoft.Extensions.Caching.Memory;
using Realms;
using ObmeLia.Models.RealmModels;

namespace ObmeLia.Services.Translate
{
    public static class GoogleTranslateHelper
    {
        private static readonly HttpClient _http = new HttpClient();
        /// <summary>
        /// Every entry is set with Size = 1, so this limit caps the cache at 5000 entries.
        /// </summary>
        private static readonly IMemoryCache _memoryCache = new MemoryCache(new MemoryCacheOptions
        {
            SizeLimit = 5000
        });

        private static Realm GetRealm() => Realm.GetInstance();

        public static async Task<string> T(string englishText)
        {
            if (string.IsNullOrWhiteSpace(englishText))
                return englishText;

            string lang = System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;

            if (lang.Equals("en", StringComparison.OrdinalIgnoreCase))
                return englishText;

            // Lowercasing merges texts that differ only in case: "Hello" and "HELLO" with a French
            // UI both map to "hello|||fr" and share one translation.
            string cacheKey = englishText.ToLowerInvariant() + "|||" + lang;

            if (_memoryCache.TryGetValue(cacheKey, out string? cached) && cached != null)
                return cached;

            var realm = GetRealm();

            var fromRealm = realm.Find<TranslationCacheRealm>(cacheKey);
            if (fromRealm != null)
            {
                _memoryCache.Set(cacheKey, fromRealm.TranslatedText, new MemoryCacheEntryOptions { Size = 1 });
                return fromRealm.TranslatedText;
            }

            string translated = await TranslateViaGoogleAsync(englishText, lang);
            // Null means the request failed or returned no sentences; nothing is cached, so the
            // next call tries again.
            if (translated == null)
                return englishText;

            realm.Write(() =>
            {
                // update: true overwrites an existing row with this key rather than failing on a
                // duplicate primary key.
                realm.Add(new TranslationCacheRealm
                {
                    CompositeKey = cacheKey,
                    SourceText = englishText,
                    TargetLang = lang,
                    TranslatedText = translated
                }, update: true);
            });

            _memoryCache.Set(cacheKey, translated, new MemoryCacheEntryOptions { Size = 1 });
            return translated;
        }

        private static async Task<string> TranslateViaGoogleAsync(string text, string targetLang)
        {
            try
            {
                string urlcode = $"https://translate.googleapis.com/translate_a/single?client=gtx&sl=en&tl={targetLang}&dt=t&dj=1&q={Uri.EscapeDataString(text)}";
                var response = await _http.GetFromJsonAsync<GoogleResponse>(urlcode);
                if (response?.Sentences == null || !response.Sentences.Any())
                    return null;

                // The response splits the text into sentences; their translations are joined in
                // order, null ones skipped, and the result is trimmed.
                var sb = new System.Text.StringBuilder();
                foreach (var sentence in response.Sentences)
                {
                    if (sentence?.Trans != null)
                        sb.Append(sentence.Trans);
                }
                return sb.ToString().Trim();
            }
            catch (Exception ex)
            {
                // Any exception, network or JSON, becomes null here, so T falls back to the
                // English text.
                Console.WriteLine("Google Translate failed: " + ex.Message);
                return null;
            }
        }

        private class GoogleResponse
        {
            [JsonPropertyName("sentences")]
            public List<Sentence> Sentences { get; set; }
        }

        private class Sentence
        {
            [JsonPropertyName("trans")]
            public string Trans { get; set; }
        }
    }
}
