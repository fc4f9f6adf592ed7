/*
 * Builds a collapsible panel of routine controls (buttons, toggles, meters and button grids) from
 * a bindable list of configurations, and animates its opening and closing. Assigning a non-null
 * UIConfigurations runs GenerateUI, which diffs the new list against PreviousConfigurationsToPage
 * by Id. It removes views whose Id disappeared, moves unchanged views into place, updates changed
 * views in place and creates new ones, and tracks every view in _childElements. After each diff,
 * CalculateExpandedHeight sums estimated child heights into _expandedHeight, which the header tap
 * uses as the target height of the expand and collapse animations. When the bound RoutineModel is
 * not allowed, a header tap runs LockedRoutineCommand instead of toggling.
 */
using CommunityToolkit.Mvvm.DependencyInjection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Layouts;
using ObmeLia.Models;
using ObmeLia.Models.Settings;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace ObmeLia.Controls;

public partial class RoutineControl : ContentView
{

    #region Properties

    /// <summary>
    /// OnHeaderTapped executes this command with a null parameter when the bound RoutineModel has
    /// IsAllowed false; with the default null nothing runs, and the panel still does not toggle.
    /// </summary>
    public static readonly BindableProperty LockedRoutineCommandProperty =
        BindableProperty.Create(
            nameof(LockedRoutineCommand),
            typeof(ICommand),
            typeof(RoutineControl),
            defaultValue: null);

    public ICommand LockedRoutineCommand
    {
        get => (ICommand)GetValue(LockedRoutineCommandProperty);
        set => SetValue(LockedRoutineCommandProperty, value);
    }

    /// <summary>
    /// Zero is both the start height of the expand animation and the end height of the collapse
    /// animation, so collapsed content occupies no space before it is hidden.
    /// </summary>
    private const double CollapsedHeight = 0;
    /// <summary>
    /// Duration in milliseconds, shared by the height animations and the arrow rotation so both
    /// finish together.
    /// </summary>
    private const uint AnimationDuration = 250;

    private RoutineCommandParameter _currentCommandParameter;
    private SpeedometerView _speedometerView;

    private bool _isOld = false;
    private bool _isExpanded = false;
    /// <summary>
    /// Target height for expansion; recomputed by CalculateExpandedHeight after every diff, and set
    /// to CollapsedHeight when the container has no children.
    /// </summary>
    private double _expandedHeight = 0;
    /// <summary>
    /// Fixed per-toggle estimate added by CalculateExpandedHeight; the toggle's own HeightRequest
    /// is set separately in CreateUIElement.
    /// </summary>
    private double _toggleHeight = 72;
    /// <summary>
    /// Used both as the estimate in CalculateExpandedHeight and as the HeightRequest of every
    /// created SpeedometerView, so the estimate and the actual request stay in step.
    /// </summary>
    private double _speedometerHeight = 300;
    /// <summary>
    /// Likewise used both as the HeightRequest of each created grid stack and as its estimate,
    /// whatever the number of items in the grid.
    /// </summary>
    private double _gridHeight = 64;

    /// <summary>
    /// GenerateUI is reached through propertyChanged, which fires only when a different collection
    /// is assigned; adding or removing items in the same ObservableCollection does not rebuild the
    /// panel from here.
    /// </summary>
    public ObservableCollection<RoutineConfiguration> UIConfigurations
    {
        get => (ObservableCollection<RoutineConfiguration>)GetValue(UIConfigurationsProperty);
        set => SetValue(UIConfigurationsProperty, value);
    }

    public static readonly BindableProperty UIConfigurationsProperty =
        BindableProperty.Create(
            nameof(UIConfigurations),
            typeof(ObservableCollection<RoutineConfiguration>),
            typeof(RoutineControl),
            propertyChanged: OnUIConfigurationsChanged);

    /// <summary>
    /// Baseline that GenerateUI diffs against. A null value is treated as an empty list, so every
    /// current configuration counts as new, or as changed if its Id is already tracked.
    /// </summary>
    public List<RoutineConfiguration> PreviousConfigurationsToPage
    {
        get => (List<RoutineConfiguration>)GetValue(PreviousConfigurationsToPageProperty);
        set => SetValue(PreviousConfigurationsToPageProperty, value);
    }

    public static readonly BindableProperty PreviousConfigurationsToPageProperty =
        BindableProperty.Create(
            nameof(PreviousConfigurationsToPage),
            typeof(List<RoutineConfiguration>),
            typeof(RoutineControl),
            propertyChanged: OnPreviousConfigurationsToPageChanged);

    /// <summary>
    /// Copied into every RoutineCommandParameter when a view is created or updated, so later
    /// changes reach only views built or updated afterwards.
    /// </summary>
    public string RoutineId
    {
        get => (string)GetValue(RoutineIdProperty);
        set => SetValue(RoutineIdProperty, value);
    }

    public static readonly BindableProperty RoutineIdProperty =
        BindableProperty.Create(
            nameof(RoutineId),
            typeof(string),
            typeof(RoutineControl),
            defaultValue: string.Empty);

    /// <summary>
    /// Only a non-null assignment triggers a rebuild; assigning null leaves the current children
    /// and heights as they are.
    /// </summary>
    private static void OnUIConfigurationsChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (newValue is not null)
        {
            if (bindable is RoutineControl control)
            {
                control.GenerateUI();
            }
        }
    }

    private static void OnPreviousConfigurationsToPageChanged(BindableObject bindable, object oldValue, object newValue)
    {
    }

    #endregion

    #region Dictionaries

    /// <summary>
    /// Holds the style height plus vertical margin of each RoutineButton, in child order.
    /// GenerateUI clears it before each pass and CalculateExpandedHeight refills it.
    /// </summary>
    private readonly List<double> _buttonHeights = new List<double>();
    /// <summary>
    /// Maps configuration Id to its view; GenerateUI uses it to choose between update and add and
    /// to find views to move or remove.
    /// </summary>
    private readonly Dictionary<string, View> _childElements = new Dictionary<string, View>();

    #endregion

    #region Constructor

    public RoutineControl()
    {
        InitializeComponent();
        // This spacing is read back by CalculateExpandedHeight, so changing it changes the
        // computed expanded height.
        ItemsContainer.Spacing = 16;
    }

    #endregion

    #region Logic Methods

    private double GetHeightRequestFromStyle(Style style)
    {
        if (style == null)
            return 0;

        foreach (var setter in style.Setters)
        {
            if (setter.Property == VisualElement.HeightRequestProperty)
            {
                if (setter.Value is OnIdiom<double> onIdiom)
                {
                    return DeviceInfo.Idiom == DeviceIdiom.Phone ? onIdiom.Phone : onIdiom.Default;
                }
                else
                    return Convert.ToDouble(setter.Value);
            }
        }

        return 0;
    }

    /// <summary>
    /// A Thickness value is returned as is. A string is accepted only as four comma-separated
    /// numbers parsed with the current culture; "0,8,0,12", for example, gives top 8 and bottom 12.
    /// Any other shape keeps scanning and ends in a zero thickness.
    /// </summary>
    private Thickness GetMarginFromStyle(Style style)
    {
        if (style == null)
            return new Thickness();

        foreach (var setter in style.Setters)
        {
            if (setter.Property == View.MarginProperty)
            {
                if (setter.Value is Thickness thickness)
                    return thickness;
                else if (setter.Value is string marginString)
                {
                    var parts = marginString.Split(',');
                    if (parts.Length == 4 &&
                        double.TryParse(parts[0], out double left) &&
                        double.TryParse(parts[1], out double top) &&
                        double.TryParse(parts[2], out double right) &&
                        double.TryParse(parts[3], out double bottom))
                    {
                        return new Thickness(left, top, right, bottom);
                    }
                }
            }
        }

        return new Thickness(0);
    }

    /// <summary>
    /// Sums a height for each child by kind, then adds spacing and padding. Example: two buttons
    /// with style height 56 and margin 4 top and 4 bottom (64 each), plus one toggle (72), with
    /// spacing 16 and no padding: 64 + 64 + 72 + 16 × 2 = 232.
    /// </summary>
    private void CalculateExpandedHeight()
    {
        // An empty container yields the collapsed height, so a later expand animates from 0 to 0.
        if (!ItemsContainer.Children.Any())
        {
            _expandedHeight = CollapsedHeight;
            return;
        }

        double totalHeight = 0;
        int buttonHeightsCount = 0;

        foreach (var child in ItemsContainer.Children)
        {
            switch (child)
            {
                case RoutineButton button:
                    // A button whose style has no HeightRequest setter contributes only its
                    // margin.
                    double buttonHeight = GetHeightRequestFromStyle(button.ButtonStyle);
                    _buttonHeights.Add(buttonHeight);

                    Thickness buttonMargin = GetMarginFromStyle(button.ButtonStyle);
                    _buttonHeights[_buttonHeights.Count - 1] += buttonMargin.Top + buttonMargin.Bottom;

                    // Entries are read from the start of the list. Because GenerateUI clears
                    // _buttonHeights before calling this method, the entry at buttonHeightsCount
                    // is the one just appended for this button.
                    if (buttonHeightsCount < _buttonHeights.Count)
                    {
                        totalHeight += _buttonHeights[buttonHeightsCount];
                        buttonHeightsCount++;
                    }
                    break;

                case ToggleSwitchControl toggle:
                    totalHeight += _toggleHeight;
                    break;

                case SpeedometerView meter:
                    totalHeight += _speedometerHeight;
                    break;

                // Both horizontal and vertical grid stacks land here and count as one fixed
                // _gridHeight each.
                case StackBase grid:
                    totalHeight += _gridHeight;
                    break;
            }
        }

        // Spacing lies only between children, so n children add n − 1 gaps; three children at 16
        // add 32.
        double spacing = ItemsContainer?.Spacing ?? 0;
        totalHeight += spacing * (ItemsContainer.Children.Count - 1);

        totalHeight += ItemsContainer.Padding.Top + ItemsContainer.Padding.Bottom;

        _expandedHeight = totalHeight;

        // While expanded, the new height is applied at once so added or removed items show without
        // another tap. While collapsed, the next expand animates to the new value.
        if (_isExpanded)
        {
            ItemsContainer.HeightRequest = _expandedHeight;
        }
    }



    #endregion

    #region Events

    /// <summary>
    /// The lock check applies only when BindingContext is a RoutineModel; with any other context
    /// the header always toggles.
    /// </summary>
    private async void OnHeaderTapped(object sender, EventArgs e)
    {
        if (BindingContext is RoutineModel routineModel)
        {
            if (!routineModel.IsAllowed)
            {
                LockedRoutineCommand?.Execute(null);
                return;
            }
        }

        // The flag flips before any animation is awaited, so it reflects the requested state, not
        // the finished one.
        _isExpanded = !_isExpanded;

        if (_isExpanded)
        {
            // The container is shown before growing and hidden only after shrinking completes, so
            // both animations are visible.
            ItemsContainer.IsVisible = true;
            await ExpandContent();
        }
        else
        {
            await CollapseContent();
            ItemsContainer.IsVisible = false;
        }
    }

    /// <summary>
    /// The callback runs on every animation tick: it sets HeightRequest to the interpolated value v
    /// and starts turning the arrow to 180 degrees. The animation always starts from
    /// CollapsedHeight, not from the current height.
    /// </summary>
    private async Task ExpandContent()
    {
        await ItemsContainer.AnimateAsync(
        "ExpandAnimation",
        new Animation(
            v =>
            {
                Arrow.RotateTo(180, AnimationDuration, Easing.SinInOut);
                ItemsContainer.HeightRequest = v;
            },
            start: CollapsedHeight,
            end: _expandedHeight),
        length: AnimationDuration,
        easing: Easing.SinInOut);
    }

    /// <summary>
    /// Mirrors ExpandContent: height goes from _expandedHeight down to CollapsedHeight, and the
    /// arrow turns back to 0 degrees.
    /// </summary>
    private async Task CollapseContent()
    {
        await ItemsContainer.AnimateAsync(
            "CollapseAnimation",
            new Animation(
                v =>
                {
                    Arrow.RotateTo(0, AnimationDuration, Easing.SinInOut);
                    ItemsContainer.HeightRequest = v;
                },
                start: _expandedHeight,
                end: CollapsedHeight),
            length: AnimationDuration,
            easing: Easing.SinInOut);
    }

    #endregion

    #region Visual Control Methods

    /// <summary>
    /// Diffs by Id rather than rebuilding everything. Example: with previous [A, B, C] and current
    /// [C, A, D], where A and C are unchanged, B's view is removed, C is moved to position 0, A to
    /// 1, and D is created at 2. The expanded height is then recomputed.
    /// </summary>
    private void GenerateUI()
    { 
        // A null or empty list clears every view and both caches, and returns before any height is
        // recomputed.
        if (UIConfigurations == null || !UIConfigurations.Any())
        {
            ItemsContainer.Children.Clear();
            _childElements.Clear();
            _buttonHeights.Clear();
            return;
        }

        // Both sides are copied to lists so the diff works on snapshots.
        var previous = PreviousConfigurationsToPage?.ToList() ?? new List<RoutineConfiguration>();
        var current = UIConfigurations.ToList();

        // The comparison is order-sensitive; if nothing changed, no view is touched and the
        // heights are not recomputed.
        if (AreCollectionsEqual(previous, current))
        {
            return;
        }

        // ToDictionary throws on a duplicate Id, so Ids must be unique within each list.
        var currentDict = current.ToDictionary(c => c.Id, c => c);
        var previousDict = previous.ToDictionary(c => c.Id, c => c);

        // Removal runs before the ordering pass, so positions assigned below are not shifted by
        // stale views.
        var toRemove = previous.Where(p => !currentDict.ContainsKey(p.Id)).ToList();
        foreach (var config in toRemove)
        {
            RemoveUIElement(config);
        }

        int index = 0;
        // Cleared here so CalculateExpandedHeight rebuilds it in current child order.
        _buttonHeights.Clear();
        foreach (var config in current)
        {
            // For an unchanged configuration the existing view is kept and only moved. If no view
            // is tracked for that Id, nothing happens, but the index still advances.
            if (previousDict.TryGetValue(config.Id, out var prevConfig) &&
                AreConfigurationsEqual(prevConfig, config))
            {
                if (_childElements.TryGetValue(config.Id, out var existingElement))
                {
                    var elementIndex = ItemsContainer.Children.IndexOf(existingElement);
                    // Remove followed by Insert moves the view to its target slot; earlier slots
                    // have already been settled by this loop.
                    if (elementIndex != index)
                    {
                        ItemsContainer.Children.Remove(existingElement);
                        ItemsContainer.Children.Insert(index, existingElement);
                    }
                }
            }
            else
            {
                // Обновляем или добавляем новый элемент
                if (_childElements.ContainsKey(config.Id))
                {
                    // An updated view keeps its current position; it is not moved to the index.
                    UpdateUIElement(config);
                }
                else
                {
                    // If CreateUIElement returns null, nothing is inserted and the Id stays
                    // untracked.
                    AddUIElement(config, index);
                }
            }

            // Counts configurations, not views actually in the container.
            index++;
        }

        CalculateExpandedHeight();

    }

    /// <summary>
    /// Order matters: the same items in a different order compare as unequal, which sends
    /// GenerateUI into a full diff.
    /// </summary>
    private bool AreCollectionsEqual(List<RoutineConfiguration> prev, List<RoutineConfiguration> curr)
    {
        if (prev.Count != curr.Count) return false;

        for (int i = 0; i < prev.Count; i++)
        {
            if (!AreConfigurationsEqual(prev[i], curr[i])) return false;
        }
        return true;
    }

    /// <summary>
    /// Ids and Types are compared with ==, so the comparison is case-sensitive. Settings must share
    /// the exact runtime type. Any settings type not handled below returns false, so such
    /// configurations always count as changed.
    /// </summary>
    private bool AreConfigurationsEqual(RoutineConfiguration prev, RoutineConfiguration curr)
    {
        if (prev.Id != curr.Id || prev.Type != curr.Type) return false;

        if (prev.Settings.GetType() != curr.Settings.GetType()) return false;

        // Only these four button fields count; changes to any other button field do not trigger an
        // update.
        if (prev.Settings is ButtonSettings prevButton && curr.Settings is ButtonSettings currButton)
        {
            return prevButton.Label == currButton.Label &&
                    prevButton.Price == currButton.Price &&
                    prevButton.State == currButton.State &&
                    prevButton.IsBusy == currButton.IsBusy;
        }
        else if (prev.Settings is MeterSettings prevMeter && curr.Settings is MeterSettings currMeter)
        {
            return prevMeter.Value == currMeter.Value &&
                    prevMeter.Units == currMeter.Units &&
                    prevMeter.State == currMeter.State;
        }
        else if (prev.Settings is ToggleSettings prevToggle && curr.Settings is ToggleSettings currToggle)
        {
            // Toggle items are compared pairwise in order. A pair where either side has null
            // settings is compared only by Id and Type.
            if (prevToggle.IsToggled != currToggle.IsToggled ||
                prevToggle.Items.Count != currToggle.Items.Count)
                return false;

            for (int i = 0; i < prevToggle.Items.Count; i++)
            {
                var prevItem = prevToggle.Items[i];
                var currItem = currToggle.Items[i];
                if (prevItem.Id != currItem.Id || prevItem.Type != currItem.Type)
                    return false;

                var prevSettings = prevItem.Settings;
                var currSettings = currItem.Settings;
                if (prevSettings is not null && currSettings is not null)
                {
                    if (prevSettings.Label != currSettings.Label ||
                        prevSettings.Price != currSettings.Price ||
                        prevSettings.State != currSettings.State)
                        return false;
                }
            }
            return true;
        }
        else if (prev.Settings is GridSettings prevGrid && curr.Settings is GridSettings currGrid)
        {
            // Grid items are compared pairwise by Id and Type. Items whose settings are
            // ButtonSettings on both sides are also compared on every public instance property
            // through reflection, using Equals.
            if (prevGrid.Items.Count != currGrid.Items.Count)
                return false;

            for (int i = 0; i < prevGrid.Items.Count; i++) 
            {
                var prevItem = prevGrid.Items[i];
                var currItem = currGrid.Items[i];
                if (prevItem.Id != currItem.Id || prevItem.Type != currItem.Type)
                    return false;

                var prevButtonSettings = prevItem.Settings as ButtonSettings;
                var currButtonSettings = currItem.Settings as ButtonSettings;
                if (prevButtonSettings != null && currButtonSettings != null)
                {
                    if (prevItem.Settings.State != currItem.Settings.State)
                        return false;

                    var properties = typeof(ButtonSettings).GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
                    foreach (var prop in properties)
                    {
                        var prevValue = prop.GetValue(prevButtonSettings);
                        var currValue = prop.GetValue(currButtonSettings);
                        if (prevValue == null && currValue == null) continue;
                        if (prevValue == null || currValue == null || !prevValue.Equals(currValue))
                            return false;
                    }
                }
            }

            // Properties declared on CommonSettings are then read from the two grid settings
            // objects and compared the same way; two null values count as equal.
            var commonProperties = typeof(CommonSettings).GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
            foreach (var prop in commonProperties)
            {
                var prevValue = prop.GetValue(prev.Settings);
                var currValue = prop.GetValue(curr.Settings);
                if (prevValue == null && currValue == null) continue;
                if (prevValue == null || currValue == null || !prevValue.Equals(currValue))
                    return false;
            }

            // A change of direction counts as a change.
            if (prevGrid.Direction != currGrid.Direction || prevGrid.Items.Count != currGrid.Items.Count)
                return false;

            return true;
        }
        return false;
    }

    /// <summary>
    /// Inserts the new view at the configuration's position and registers it by Id; the indexer
    /// overwrites any stale entry for that Id.
    /// </summary>
    private void AddUIElement(RoutineConfiguration config, int index)
    {
        View? uiElement = CreateUIElement(config);
        if (uiElement is not null)
        {
            ItemsContainer.Children.Insert(index, uiElement);
            _childElements[config.Id] = uiElement;
        }
    }

    /// <summary>
    /// Configurations with no tracked view are ignored. The _buttonHeights entry at the view's
    /// child index is dropped only when that index is in range.
    /// </summary>
    private void RemoveUIElement(RoutineConfiguration config)
    {
        if (_childElements.TryGetValue(config.Id, out var element))
        {
            int elementIndex = ItemsContainer.Children.IndexOf(element);
            ItemsContainer.Children.Remove(element);
            _childElements.Remove(config.Id);
            if (elementIndex < _buttonHeights.Count)
            {
                _buttonHeights.RemoveAt(elementIndex);
            }
        }
    }

    /// <summary>
    /// Mutates the tracked view in place according to the lower-cased Type. If the tracked view is
    /// a different kind than the new Type, the type tests fail and the view is left as it was.
    /// </summary>
    private void UpdateUIElement(RoutineConfiguration config)
    {
        if (_childElements.TryGetValue(config.Id, out var element))
        {
            switch (config.Type.ToLower())
            {
                case "meter":
                    if (element is SpeedometerView meterView &&
                        config.Settings is MeterSettings mSettings)
                    {
                        // Only the exact lowercase state "disabled" disables the meter; any other
                        // state enables it.
                        meterView.IsEnabled = mSettings?.State != "disabled";
                        // The bindings are pointed at the new settings object, and the current
                        // values are then assigned directly.
                        meterView.SetBinding(
                            SpeedometerView.SpeedProperty,
                            new Binding(
                                nameof(mSettings.Value),
                                source: mSettings));
                        meterView.SetBinding(
                            SpeedometerView.UnitProperty,
                            new Binding(
                                nameof(mSettings.Units),
                                source: mSettings));
                        meterView.Speed = mSettings.Value;
                        meterView.Unit = mSettings.Units;
                    }

                    break;

                case "toggle":
                    if (element is ToggleSwitchControl toggleButton &&
                        config.Settings is ToggleSettings tSettings)
                    {
                        // The first items whose Type is exactly "toggle_on" and "toggle_off"
                        // supply the labels; if either is missing, the toggle is left unchanged.
                        var toggleOn = tSettings.Items.FirstOrDefault(i => i.Type.Equals("toggle_on"));
                        var toggleOff = tSettings.Items.FirstOrDefault(i => i.Type.Equals("toggle_off"));
                        if (toggleOn is not null && toggleOff is not null)
                        {
                            toggleButton.TextOn = toggleOn.Settings.Label!;
                            toggleButton.TextOff = toggleOff.Settings.Label!;
                            toggleButton.IsToggled = tSettings.IsToggled;
                            // The parameter uses the toggle_on item's Id as ControlId and captures
                            // the IsToggled value at update time.
                            toggleButton.CommandParameter = new RoutineCommandParameter()
                            {
                                ControlId = toggleOn.Id,
                                RoutineId = RoutineId,
                                IsToggled = tSettings.IsToggled,
                            };
                        }
                    }
                    break;

                case "grid":

                    if (element is StackBase grid &&
                        config.Settings is GridSettings gSettings)
                    {
                        // The grid's items are rebuilt from scratch. Only items whose Type is
                        // exactly "button" become RoutineGridItems, and an item is selected only
                        // when its State is exactly "selected".
                        grid.Children.Clear();
                        foreach (var item in gSettings.Items)
                        {
                            if (item.Type == "button")
                            {
                                ButtonSettings gridButton = item.Settings as ButtonSettings;

                                var gridItem = new RoutineGridItem
                                {
                                    
                                    HorizontalOptions = LayoutOptions.Fill,
                                    Value = gridButton.Label,
                                    IsSelected = gridButton.State == "selected",
                                    BindingContext = gridButton,
                                    IsEnabled = gridButton.State != "disabled",
                                    CommandParameter = new RoutineCommandParameter()
                                    {
                                        ControlId = item.Id,
                                        RoutineId = RoutineId
                                    },
                                };
                                grid.Children.Add(gridItem);
                            }
                        }
                    }

                    break;

                // The state is matched case-insensitively: "disabled" and the default state pick
                // the paid or free style variant by Price > 0, and "hidden" hides the button.
                case "button":
                    if (element is RoutineButton button &&
                        config.Settings is ButtonSettings bSettings)
                    {
                        button.Name = bSettings.Label;
                        button.Price = bSettings.Price;
                        switch (bSettings.State.ToLower())
                        {
                            case "disabled":
                                button.ButtonStyle = bSettings.Price > 0 ? Application.Current.Resources["DisabledNOTFreeRoutineButtonStyle"] as Style : Application.Current.Resources["DisabledFreeRoutineButtonStyle"] as Style;
                                button.LabelStyle = bSettings.Price > 0 ? Application.Current.Resources["DisabledNOTFreeRoutineLabelStyle"] as Style : Application.Current.Resources["DisabledFreeRoutineLabelStyle"] as Style;
                                button.IsVisible = true;
                                break;
                            case "hidden":
                                button.ButtonStyle = Application.Current.Resources["RoutineButtonStyle"] as Style;
                                button.LabelStyle = Application.Current.Resources["Label600Style"] as Style;
                                button.IsVisible = false;
                                break;
                            default:
                                button.ButtonStyle = bSettings.Price > 0 ? Application.Current.Resources["ActiveNOTFreeRoutineButtonStyle"] as Style : Application.Current.Resources["ActiveFreeRoutineButtonStyle"] as Style;
                                button.LabelStyle = bSettings.Price > 0 ? Application.Current.Resources["ActiveNOTFreeRoutineLabelStyle"] as Style : Application.Current.Resources["ActiveFreeRoutineLabelStyle"] as Style;
                                button.IsVisible = true;
                                break;
                        }

                        // The path Settings.IsBusy is resolved from the configuration object, not
                        // from its settings.
                        button.SetBinding(RoutineButton.IsRoutineProgressProperty, new Binding("Settings.IsBusy", source: config));
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Returns null for an unknown Type, mismatched settings or missing toggle items; AddUIElement
    /// then skips the configuration.
    /// </summary>
    private View CreateUIElement(RoutineConfiguration config)
    {
        switch (config.Type.ToLower())
        {
            case "meter":
                if (config.Settings is MeterSettings mSettings)
                {
                    bool isEnabled = mSettings?.State != "disabled";
                    if (mSettings is not null)
                    {
                        // BindingContext is the meter settings, so the two source-less bindings
                        // below resolve Value and Units against it.
                        var speedometerView = new SpeedometerView
                        {
                            HeightRequest = _speedometerHeight,
                            WidthRequest = 300,
                            Unit = mSettings.Units,
                            Speed = mSettings.Value,
                            BindingContext = mSettings,
                            IsEnabled = isEnabled
                        };
                        speedometerView.SetBinding(
                            SpeedometerView.SpeedProperty,
                            new Binding(
                            nameof(mSettings.Value)));

                        speedometerView.SetBinding(
                            SpeedometerView.UnitProperty,
                            new Binding(
                            nameof(mSettings.Units)));

                        return speedometerView;
                    }
                }
                break;

            case "toggle":
                if (config.Settings is ToggleSettings tSettings)
                {
                    var toggleOn = tSettings.Items.FirstOrDefault(i => i.Type.Equals("toggle_on"));
                    var toggleOff = tSettings.Items.FirstOrDefault(i => i.Type.Equals("toggle_off"));
                    if (toggleOn is not null && toggleOff is not null)
                    {
                        // The initial state goes through the constructor and is also bound to the
                        // settings' IsToggled. The parameter built here carries only RoutineId;
                        // UpdateUIElement later replaces it with one that also has ControlId and
                        // IsToggled.
                        var toggleSwitch = new ToggleSwitchControl(tSettings.IsToggled)
                        {
                            HeightRequest = 77,
                            TextOff = toggleOff.Settings.Label,
                            TextOn = toggleOn.Settings.Label,
                            BindingContext = tSettings,
                            CommandParameter = new RoutineCommandParameter()
                            {
                                RoutineId = RoutineId
                            }
                        };
                        toggleSwitch.SetBinding(
                            ToggleSwitchControl.IsToggledProperty,
                            new Binding(nameof(tSettings.IsToggled)));
                        return toggleSwitch;
                    }
                }
                break;

            case "grid":
                if (config.Settings is GridSettings gSettings)
                {
                    // Only the exact value "horizontal" gives a horizontal stack; any other
                    // direction, null included, gives a vertical one.
                    StackBase view = gSettings.Direction == "horizontal" ? new HorizontalStackLayout() { Spacing = 6, HeightRequest = _gridHeight} 
                                                                    : new VerticalStackLayout() { Spacing = 6, HeightRequest = _gridHeight};
                    view.HorizontalOptions = LayoutOptions.Center;
                    foreach (var item in gSettings.Items)
                    {
                        if (item.Type == "button")
                        {
                            // Items typed "button" are expected to carry ButtonSettings, because
                            // the cast result is dereferenced without a check.
                            ButtonSettings gridButton = item.Settings as ButtonSettings;

                            var gridItem = new RoutineGridItem
                            {
                                HorizontalOptions = LayoutOptions.Fill,
                                Value = gridButton.Label,
                                IsSelected = gridButton.State == "selected",
                                IsEnabled = gridButton.State != "disabled",
                                BindingContext = gridButton,
                                CommandParameter = new RoutineCommandParameter()
                                {
                                    ControlId = item.Id,
                                    RoutineId = RoutineId
                                },
                            };
                            view.Children.Add(gridItem);
                        }
                    }

                    return view;
                }
                break;

            case "button":
                if (config.Settings is ButtonSettings button)
                {
                    Style buttonStyle;
                    Style labelStyle;
                    bool isVisible = true;

                    // Example: an active button with Price 0 gets ActiveFreeRoutineButtonStyle,
                    // and one with Price 5 gets ActiveNOTFreeRoutineButtonStyle. The
                    // ResourceDictionary indexer throws KeyNotFoundException if a key is absent
                    // from the application resources.
                    switch (button.State.ToLower())
                    {
                        case "disabled":
                            buttonStyle = button.Price > 0 ? Application.Current.Resources["DisabledNOTFreeRoutineButtonStyle"] as Style : Application.Current.Resources["DisabledFreeRoutineButtonStyle"] as Style;
                            labelStyle = button.Price > 0 ? Application.Current.Resources["DisabledNOTFreeRoutineLabelStyle"] as Style : Application.Current.Resources["DisabledFreeRoutineLabelStyle"] as Style;
                            break;
                        case "hidden":
                            buttonStyle = Application.Current.Resources["RoutineButtonStyle"] as Style;
                            labelStyle = Application.Current.Resources["Label600Style"] as Style;
                            isVisible = false;
                            break;
                        default:
                            buttonStyle = button.Price > 0 ? Application.Current.Resources["ActiveNOTFreeRoutineButtonStyle"] as Style : Application.Current.Resources["ActiveFreeRoutineButtonStyle"] as Style;
                            labelStyle = button.Price > 0 ? Application.Current.Resources["ActiveNOTFreeRoutineLabelStyle"] as Style : Application.Current.Resources["ActiveFreeRoutineLabelStyle"] as Style;
                            break;
                    }

                    // ControlId is the configuration's Id, and RoutineId is the value current at
                    // creation.
                    var customButton = new RoutineButton
                    {
                        Name = button.Label,
                        Price = button.Price,
                        ButtonStyle = buttonStyle,
                        LabelStyle = labelStyle,
                        IsVisible = isVisible,
                        BindingContext = button,
                        CommandParameter = new RoutineCommandParameter()
                        {
                            ControlId = config.Id,
                            RoutineId = RoutineId
                        },
                    };

                    customButton.SetBinding(RoutineButton.IsRoutineProgressProperty, new Binding("Settings.IsBusy", source: config));
                    return customButton;
                }
                break;
        }
        return null;
    }

    #endregion

    /// <summary>
    /// Parses with the invariant culture, so "1.5" gives 1.5 on every device locale. Because
    /// NumberStyles.Float does not allow group separators, "1,5" fails. Null or unparsable input
    /// returns 0, the same value as a real "0".
    /// </summary>
    public static float StringToFloat(string value)
    {
        if (float.TryParse(
                value,
                System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture,
                out var result))
            return result;
        return 0.0f;
    }

}
