/*
 * Realm record that caches one translation: the source text, the target language and the result.
 * It is unique by its primary key string and stamped with a UTC creation time.
 */
using Realms;
using System;

namespace ObmeLia.Models.RealmModels;

/// <summary>
/// Кэширует переводы текста.
/// </summary>
public class TranslationCacheRealm : RealmObject
{
    [PrimaryKey]
    public string CompositeKey { get; set; } = "";
    public string SourceText { get; set; } = "";
    public string TargetLang { get; set; } = "";
    public string TranslatedText { get; set; } = "";
    public DateTimeOffset CreatedAt { get; set; } = DateTimeOffset.UtcNow;
}
