/*
 * A MAUI content view that steps a cart quantity up or down between MinQuantity and MaxQuantity.
 * Each tap changes Quantity, saves the change through the storage manager and sends a
 * TotalUpdateMessage. Adding saves a cart record built from DeviceKit, while removing goes by kit
 * id. Any change to Quantity also updates the kit's ToCartAdded flag and switches between the bin
 * and minus borders.
 */
using System.Windows.Input;

using CommunityToolkit.Mvvm.Messaging;

using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;

using ObmeLia.Core;
using ObmeLia.Interfaces;
using ObmeLia.Models;
using ObmeLia.Models.RealmModels;
using ObmeLia.Models.WeakReferenceMessages;

namespace ObmeLia.Controls;

public partial class QuantityPicker : ContentView
{
	/// <summary>
	/// Static, so all pickers share it, and each constructor resolves it again from IoCProvider.
	/// </summary>
	protected static IStorageManager _storageManager;

	#region DP
	public static readonly BindableProperty ControlWidthRequestProperty = BindableProperty.Create(nameof(ControlWidthRequest), typeof(double), typeof(QuantityPicker), (double?)null);
	public static readonly BindableProperty ControlHeightRequestProperty = BindableProperty.Create(nameof(ControlHeightRequest), typeof(double), typeof(QuantityPicker), (double?)null);
	/// <summary>
	/// Any change to Quantity, whether from a tap or from a binding, runs QuantityPropertyChanged.
	/// </summary>
	public static readonly BindableProperty QuantityProperty = BindableProperty.Create(nameof(Quantity), typeof(int), typeof(QuantityPicker), 0, propertyChanged: QuantityPropertyChanged);
	/// <summary>
	/// With the default of 1, Quantity can reach 0 and send a QuantityMessage only if MinQuantity
	/// is set to 0 or below.
	/// </summary>
	public static readonly BindableProperty MinQuantityProperty = BindableProperty.Create(nameof(MinQuantity), typeof(int), typeof(QuantityPicker), 1);
	public static readonly BindableProperty MaxQuantityProperty = BindableProperty.Create(nameof(MaxQuantity), typeof(int), typeof(QuantityPicker), int.MaxValue);

	public double ControlWidthRequest
	{
		get => (double)GetValue(ControlWidthRequestProperty);
		set => SetValue(ControlWidthRequestProperty, value);
	}

	public double ControlHeightRequest
	{
		get => (double)GetValue(ControlHeightRequestProperty);
		set => SetValue(ControlHeightRequestProperty, value);
	}

	public int Quantity
	{
		get => (int)GetValue(QuantityProperty);
		set => SetValue(QuantityProperty, value);
	}
	#region QuantityPropertyChanged
	/// <summary>
	/// A DeviceKit binding context takes priority over the DeviceKit property for ToCartAdded. At 1
	/// only the bin shows, above 1 only the minus shows, and at 0 neither shows; for example, going
	/// from 2 to 1 hides the minus and shows the bin.
	/// </summary>
	private static void QuantityPropertyChanged(BindableObject bindable, object oldValue, object newValue)
	{
		if (bindable is QuantityPicker qp)
		{
			if(qp.BindingContext is DeviceKit dKit)
			{
				dKit.ToCartAdded = (int)newValue > 0;
			}
			else
			{
				if(qp.DeviceKit != null)
					qp.DeviceKit.ToCartAdded = (int)newValue > 0;
			}
			qp.BorderBin.IsVisible = ((int)newValue == 1);
			qp.BorderMinus.IsVisible = ((int)newValue > 1);
		}
	}
	#endregion

	public static readonly BindableProperty DeviceKitProperty = BindableProperty.Create(nameof(DeviceKit), typeof(DeviceKit), typeof(QuantityPicker), null);

	public DeviceKit DeviceKit
	{
		get => (DeviceKit)GetValue(DeviceKitProperty);
		set => SetValue(DeviceKitProperty, value);
	}

	public int MinQuantity
	{
		get => (int)GetValue(MinQuantityProperty);
		set => SetValue(MinQuantityProperty, value);
	}

	public int MaxQuantity
	{
		get => (int)GetValue(MaxQuantityProperty);
		set => SetValue(MaxQuantityProperty, value);
	}

	public ICommand IncreaseCommand { get; }
	public ICommand DecreaseCommand { get; }
	#endregion

	public QuantityPicker()
	{
		_storageManager = IoCProvider.Resolve<IStorageManager>();
		InitializeComponent();
	}
	#region TapGestureRecognizer

	private void DecreaseTapGestureRecognizer_OnTapped(object sender, TappedEventArgs e)
	{
		// At the floor the tap does nothing, so Quantity never drops below MinQuantity here.
		if (Quantity > MinQuantity)
		{
			Quantity--;
			if (Quantity == 0)
			{
				// This is sent before the storage removal and carries the kit, so listeners know
				// which one reached zero.
				WeakReferenceMessenger.Default.Send(new QuantityMessage(DeviceKit));
			}
			_storageManager.RemoveOneDeviceKitFromCart(DeviceKit.Id);
			WeakReferenceMessenger.Default.Send(new TotalUpdateMessage());
		}
	}

	private void IncreaseTapGestureRecognizer_OnTapped(object sender, TappedEventArgs e)
	{
		// Each increase saves a new cart record that copies the kit's current fields.
		if (Quantity < MaxQuantity)
		{
			Quantity++;
			// DeviceKit and its MainImage are read here, so both must be set before a tap.
			var cdk = new CartDeviceKitRealm()
			{
				DeviceKitId = DeviceKit.Id,
				Name = DeviceKit.Name,
				Description = DeviceKit.Description,
				ShortDescription = DeviceKit.ShortDescription,
				Currency = DeviceKit.Currency,
				Price = DeviceKit.Price,
				MainImageId = DeviceKit.MainImage.Id,
			};
			_storageManager.AddDeviceKitToCart(cdk);
			WeakReferenceMessenger.Default.Send(new TotalUpdateMessage());
		}
	}
	#endregion
}
