/*
 * One subscription plan option with store identifiers, price text and optional Stripe details.
 * IsSelected and IsParentActive are generated notifying properties, so bindings update when they
 * change.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace ObmeLia.Models;

public partial class SubscriptionPlan(): ObservableObject
{
  public string? ProductId { get; set; }

  public string? OfferToken { get; set; }

  public string? Period { get; set; }

  public string? NameOfPlan { get; set; }

  public long? PriceAmountMicros { get; set; }

  public string? AdTag { get; set; }

  public string? Price { get; set; }

  public string? Discount { get; set; }

  public StripeSubDetails? StripeSubDetails { get; set; }

  [ObservableProperty]
  private bool _isSelected;

  [ObservableProperty]
  private bool _isParentActive;
}
