/*
 * Checks the shared UI layer in isolation: the resource keys that the control and style files use,
 * the value converters, the state container and the popup helper. It also covers the radio button
 * control, the speedometer drawing and the spinner. Resource use is checked by scanning source
 * text with regular expressions, so the source folder is found by walking up from the test output.
 * The popup test builds a minimal page by hand and finds the popup's button and close tap with
 * Tree.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Graphics;
using ObmeLia.Controls;
using ObmeLia.Controls.AnimationPopups;
using ObmeLia.Controls.State;
using ObmeLia.Converters;
using ObmeLia.Enums;
using ObmeLia.Helpers;
using ObmeLia.Models;
using SkiaSharp;
using Xunit;

namespace ObmeLia.Tests;

/// <summary>The shared UI layer: the app's resources, the converters, the state container and the popups.</summary>
[Collection("app")]
public class UiTests
{
    /// <summary>
    /// Walks up from the test binaries until a directory contains src/ObmeLia; with no such
    /// directory, dir becomes null and the next check throws.
    /// </summary>
    static string SourceFolder()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!Directory.Exists(Path.Combine(dir.FullName, "src", "ObmeLia"))) dir = dir.Parent;
        return Path.Combine(dir.FullName, "src", "ObmeLia");
    }

    [Fact]
    public void TheAppHoldsEveryResourceTheControlsAndStylesUse()
    {
        // Constructing App makes it Application.Current, and the key lookups below read its
        // Resources.
        var app = new App();
        Assert.Same(app, Application.Current);

        var src = SourceFolder();
        var missing = new List<string>();
        foreach (var file in Directory.GetFiles(Path.Combine(src, "Controls"), "*.*", SearchOption.AllDirectories)
                     .Concat(Directory.GetFiles(Path.Combine(src, "Resources", "Styles"))))
        {
            var text = File.ReadAllText(file);
            // Keys defined in the same file count as found, so a key is reported only when it is
            // neither local nor in the app's resources.
            var local = Regex.Matches(text, "x:Key=\"([^\"]+)\"").Select(m => m.Groups[1].Value).ToHashSet();
            // Matches three ways of using a key: StaticResource or DynamicResource markup,
            // GetColor("Key") calls and Resources["Key"] indexing. Each way has its own group, so
            // the first successful group after group 0 holds the key; for example {StaticResource
            // PrimaryColor} yields PrimaryColor.
            var used = Regex.Matches(text, @"\{(?:Static|Dynamic)Resource (\w+)\}|GetColor\(""(\w+)""\)|Resources\[""(\w+)""\]")
                .Select(m => m.Groups.Values.Skip(1).First(g => g.Success).Value);
            // Each miss is collected as "file: key", so one failure lists every absent key at
            // once.
            missing.AddRange(used.Where(key => !local.Contains(key) && !app.Resources.ContainsKey(key)).Select(key => $"{Path.GetFileName(file)}: {key}"));
        }
        Assert.Empty(missing);
        Assert.IsType<EnumEqualsConverter>(app.Resources["EnumEqualsConverter"]);
        Assert.IsType<Color>(app.Resources["PrimaryColor"]);
    }

    [Fact]
    public void TheConvertersGiveWhatTheirBindingsExpect()
    {
        // Calls Convert with target type object and the invariant culture, so results do not
        // depend on the machine's culture.
        object Convert(IValueConverter converter, object value, object parameter = null)
            => converter.Convert(value, typeof(object), parameter, CultureInfo.InvariantCulture);

        var enumEquals = new EnumEqualsConverter();
        Assert.Equal(true, Convert(enumEquals, TabItemEnum.Shop, TabItemEnum.Shop));
        Assert.Equal(false, Convert(enumEquals, TabItemEnum.Help, TabItemEnum.Shop));
        // An enum given as its underlying int still matches, and null gives false.
        Assert.Equal(true, Convert(enumEquals, (int)TabItemEnum.Shop, TabItemEnum.Shop));
        Assert.Equal(false, Convert(enumEquals, null, TabItemEnum.Shop));
        Assert.Equal(false, Convert(new BoolInverseConverter(), true));
        Assert.Equal(true, Convert(new BoolInverseConverter(), false));
        Assert.Equal(true, Convert(new TextToBooleanConverter(), "text"));
        Assert.Equal(false, Convert(new TextToBooleanConverter(), ""));
        Assert.Equal(true, Convert(new ObjectToBooleanConverter(), 0.5));
        Assert.Equal(false, Convert(new ObjectToBooleanConverter(), null));
        var colors = new BoolToColorConverter { ColorTrue = Colors.White, ColorFalse = Colors.Gray };
        Assert.Equal(Colors.White, Convert(colors, true));
        Assert.Equal(Colors.Gray, Convert(colors, false));
        Assert.Equal(true, Convert(new IntToBoolConverter(), 5));
        Assert.Equal(false, Convert(new IntToBoolConverter(), 0));
        Assert.Equal("5", Convert(new IntToStringConverter(), 5));
        Assert.Equal("radiobutton_selected.png", ((ImageSource)Convert(new RadioButtonImageConverter(), true)).File);
        Assert.Equal("radiobutton.png", ((ImageSource)Convert(new RadioButtonImageConverter(), false)).File);
    }

    [Fact]
    public void TheStateContainerShowsTheConditionOfItsState()
    {
        var upToDate = new Label();
        var processing = new Label();
        // The state is set before any condition exists, so the content must be chosen again as
        // conditions are added.
        var container = new StateContainer { State = FirmwareUpdateState.Processing };
        container.Conditions.Add(new StateCondition { Is = nameof(FirmwareUpdateState.UpToDate), Content = upToDate });
        container.Conditions.Add(new StateCondition { Is = nameof(FirmwareUpdateState.Processing), Content = processing });
        Assert.Same(processing, container.Content);

        container.State = FirmwareUpdateState.UpToDate;
        Assert.Same(upToDate, container.Content);
        // The chosen content is parented to the container, and a state that no condition names
        // leaves the container empty.
        Assert.Same(container, upToDate.Parent);

        container.State = "NoSuchState";
        Assert.Null(container.Content);
    }

    /// <summary>
    /// Yields an element and then, depth first, the children of layouts, the content of borders and
    /// content views, and every view's gesture recognizers, skipping null content.
    /// </summary>
    static IEnumerable<object> Tree(object element)
    {
        yield return element;
        IEnumerable<object> children = element switch
        {
            Layout layout => layout.Children,
            Border border => [border.Content],
            ContentView view => [view.Content],
            _ => []
        };
        if (element is View v) children = children.Concat(v.GestureRecognizers);
        foreach (var child in children.Where(c => c != null))
            foreach (var e in Tree(child)) yield return e;
    }

    [Fact]
    public async Task APopupIsShownAnsweredAndClosedThroughItsHelper()
    {
        // Creates the App first, as the resource test does, so Application.Current is set before
        // the popup is built.
        new App();
        var mainGrid = new Grid();
        var popup = new PositivePopup();
        var page = new ContentPage { Content = new Grid { Children = { mainGrid, popup } } };
        var names = new NameScope();
        // The page gets a name scope with MainGrid registered; that grid's InputTransparent is
        // expected to flip while the popup is shown.
        NameScope.SetNameScope(page, names);
        names.RegisterName("MainGrid", mainGrid);

        var helper = new PopupHelper();
        int shown = 0, answered = 0, hidden = 0;
        // Records whether the popup was already hidden when the answer event fired; it stays null
        // until that event arrives.
        bool? hiddenWhenAnswered = null;
        helper.ShowPopupRequested += (_, _) => shown++;
        helper.PrimaryButtonClicked += (_, _) => { answered++; hiddenWhenAnswered = !popup.IsVisible; };
        helper.HidePopupRequested += (_, _) => hidden++;
        popup.SetPopupHelper(helper);

        async Task WaitHiddenAsync()
        {
            // Polls up to 100 times at 20 ms, about two seconds, because hiding is not immediate.
            for (var i = 0; i < 100 && popup.IsVisible; i++) await Task.Delay(20);
            Assert.False(popup.IsVisible);
            Assert.False(mainGrid.InputTransparent);
            Assert.Equal(StyleHelper.GetColor("Transparent"), popup.BackgroundColor);
        }

        void AssertShown()
        {
            Assert.True(popup.IsVisible);
            Assert.Equal(1d, popup.Opacity);
            Assert.True(mainGrid.InputTransparent);
            Assert.Equal(StyleHelper.GetColor("Black50Opacity"), popup.BackgroundColor);
        }

        helper.ShowPopup();
        AssertShown();
        // Pressing the popup's only button hides it and raises PrimaryButtonClicked once, without
        // HidePopupRequested.
        Tree(popup).OfType<Button>().Single().SendClicked();
        await WaitHiddenAsync();
        // The answer may arrive after the hide, so the test waits for it before checking the
        // order.
        await TestData.Until(() => hiddenWhenAnswered != null);
        Assert.True(hiddenWhenAnswered, "the answer came before the popup was hidden");
        Assert.Equal((1, 1, 0), (shown, answered, hidden));

        helper.ShowPopup();
        AssertShown();
        var close = Tree(popup).OfType<TapGestureRecognizer>().First();
        // Tapping the first tap recognizer hides the popup and raises HidePopupRequested instead
        // of the answer.
        close.SendTapped((View)close.Parent);
        await WaitHiddenAsync();
        Assert.Equal((2, 1, 1), (shown, answered, hidden));
    }

    [Fact]
    public void TheRadioButtonsFollowOnlyTheOptionsTheyHoldNow()
    {
        var control = new CustomRadioButtonControl();
        var old = new ObservableCollection<RadioOption> { new() { Text = "A" }, new() { Text = "B" } };
        var current = new ObservableCollection<RadioOption> { new() { Text = "C" }, new() { Text = "D" } };
        control.Options = old;
        // Replacing Options must detach the old collection, so selecting in it later leaves the
        // selection unchanged.
        control.Options = current;

        current[1].IsSelected = true;
        // Selecting C after D clears D, so only one option stays selected.
        current[0].IsSelected = true;
        Assert.Same(current[0], control.SelectedOption);
        Assert.False(current[1].IsSelected);

        old[0].IsSelected = true;
        Assert.Same(current[0], control.SelectedOption);
    }

    [Fact]
    public void TheSpeedometerDrawsTheArcOfItsSpeed()
    {
        var meter = new SpeedometerView { WidthRequest = 300, HeightRequest = 300 };
        SKColor onTheArc = default;
        meter.PaintSurface += (_, e) =>
        {
            using var image = e.Surface.Snapshot();
            using var bitmap = SKBitmap.FromImage(image);
            onTheArc = bitmap.GetPixel(30, 150); // 45 degrees into the dial, a sixth of its 0-200 scale
        };

        // Setting Speed must raise PaintSurface at once, so the sampled pixel is filled before the
        // assertion runs.
        meter.Speed = 100;

        // The speed arc (blue) covers the track (grey-blue, #3E4C6A) up to the speed.
        Assert.True(onTheArc.Blue >= 0xB0, $"no speed arc at 100: {onTheArc}");
    }

    [Fact]
    public void ASpinnerTakenOffItsLayoutAndPutBackRunsAgain()
    {
        var spinner = new SpinnerView();
        var layout = new VerticalStackLayout { spinner };
        layout.Children.Remove(spinner);
        // The spinner is detached and reattached; starting it afterwards must not throw, and it is
        // stopped again so nothing keeps running after the test.
        layout.Children.Add(spinner);

        Assert.Null(Record.Exception(() => spinner.IsRunning = true));
        spinner.IsRunning = false;
    }
}
