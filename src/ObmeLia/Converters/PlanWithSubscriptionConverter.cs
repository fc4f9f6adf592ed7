using System.Globalization;
using ObmeLia.Models;
using ObmeLia.ViewModels.Shop;

namespace ObmeLia.Converters;

/// <summary>
/// The shop's view model and a plan card's plan → the subscription that offers the plan, with the plan.
/// </summary>
public class PlanWithSubscriptionConverter : IMultiValueConverter
{
    public object? Convert(object[] values, Type targetType, object? parameter, CultureInfo culture) =>
        values is [ShopViewModel shop, SubscriptionPlan plan] && shop.Subscriptions.FirstOrDefault(s => s.Plans?.Contains(plan) == true) is { } subscription
            ? Tuple.Create(subscription, plan)
            : null;

    public object[]? ConvertBack(object? value, Type[] targetTypes, object? parameter, CultureInfo culture) => throw new NotSupportedException();
}
