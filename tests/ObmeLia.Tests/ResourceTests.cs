using System.Reflection;
using ObmeLia.ApplicationResources;
using Xunit;

namespace ObmeLia.Tests;

[Collection("app")]
public class ResourceTests
{
    [Fact]
    public void EveryKeyHasAValue()
    {
        // Generated resource properties are often internal, so non-public ones are included.
        var properties = typeof(AppResources)
            .GetProperties(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(p => p.PropertyType == typeof(string))
            .ToList();

        // Pins the number of string keys; adding or removing a key means changing this number.
        Assert.Equal(363, properties.Count);
        Assert.Empty(properties.Where(p => string.IsNullOrWhiteSpace((string)p.GetValue(null))).Select(p => p.Name));
    }

    // Keys the app passes to string.Format, with the number of arguments its callers give.
    [Theory]
    [InlineData(nameof(AppResources.CheckYourEmail_D), 1)]
    [InlineData(nameof(AppResources.CheckYourVerifyEmail_D), 1)]
    [InlineData(nameof(AppResources.ConnectionFailed), 1)]
    [InlineData(nameof(AppResources.DayLeftPlural), 1)]
    [InlineData(nameof(AppResources.DayLeftSingular), 1)]
    [InlineData(nameof(AppResources.ItemsCountPlural), 1)]
    [InlineData(nameof(AppResources.ItemsCountSingular), 1)]
    [InlineData(nameof(AppResources.LastKnownVersion), 1)]
    [InlineData(nameof(AppResources.Models), 1)]
    [InlineData(nameof(AppResources.NewVersionAvailable), 1)]
    [InlineData(nameof(AppResources.ResendNewData), 1)]
    [InlineData(nameof(AppResources.SubscribeFor), 1)]
    [InlineData(nameof(AppResources.SuccessfullyConnected), 1)]
    [InlineData(nameof(AppResources.Tax), 1)]
    [InlineData(nameof(AppResources.UnassignDevice_Desc), 1)]
    [InlineData(nameof(AppResources.UpdateAvailable), 1)]
    public void FormattedKeysTakeTheirCallersArguments(string key, int count)
    {
        var value = AppResources.ResourceManager.GetString(key, AppResources.Culture);
        // Distinct placeholders, so each argument can be found in the result.
        var args = Enumerable.Range(1, count).Select(i => (object)$"<arg{i}>").ToArray();

        // Throws FormatException if the value uses an index at or above the count its callers
        // give.
        var result = string.Format(value, args);

        // A value with no placeholder would come back unchanged.
        Assert.NotEqual(value, result);
        Assert.All(args, a => Assert.Contains((string)a, result));
    }

    [Fact]
    public void ValuesTheCodeComparesOrPrefixesFit()
    {
        // Radio options are told apart by their text; the drives popup by its button text.
        Assert.NotEqual(AppResources.Individual, AppResources.Company);
        // All three button texts must differ, or the drives popup could not be told apart by them.
        Assert.Equal(3, new[] { AppResources.UpdateNow, AppResources.GotIt, AppResources.UpdateFirmware }.Distinct().Count());

        // OrderValue is shown as a prefix before the order number (orders list, order details title),
        // and also formatted with one argument by OrderModel.OrderIdString, which nothing shows.
        Assert.DoesNotContain("{", AppResources.OrderValue);
        // Must still not throw: a lone closing brace would.
        _ = string.Format(AppResources.OrderValue, "42");
    }
}
