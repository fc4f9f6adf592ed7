using ObmeLia.ViewModels.Shop;
using ObmeLia.Views.Base;
using ObmeLia.Views.Controls;
using SkiaSharp;
using SkiaSharp.Views.Maui.Controls;

namespace ObmeLia.Views.Shop;

public partial class OrderPage : BaseContentPage
{
	/// <summary>
	/// Handles canvas invalidation ensuring smooth drawing
	/// </summary>
	private readonly RenderLoop renderLoop;

	/// <summary>
	/// Defines logic attached to canvas drawing
	/// </summary>
	private readonly IEffect<SKCanvasView> effect;


	public OrderPage()
	{
		InitializeComponent();
	}
}
