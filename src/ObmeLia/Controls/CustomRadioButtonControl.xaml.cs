/*
 * Keeps a set of RadioOption items mutually exclusive and mirrors the chosen one in a two-way
 * SelectedOption. Assigning Options subscribes the control to each option's PropertyChanged. When
 * an option's IsSelected becomes true, the others are cleared and that option becomes
 * SelectedOption. Assigning SelectedOption from outside sets IsSelected on the matching option and
 * clears the rest.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using ObmeLia.Converters;
using ObmeLia.Models;
using ObmeLia.ViewModels.Base;

namespace ObmeLia.Controls;

public partial class CustomRadioButtonControl {
  #region Constructor

  public CustomRadioButtonControl() {
    InitializeComponent();
  }

  #endregion

  #region BindableProperties

  /// <summary>
  /// Only replacing the collection reference triggers OnOptionsChanged, which unhooks the old
  /// options and hooks the new ones.
  /// </summary>
  public static readonly BindableProperty OptionsProperty = BindableProperty.Create(
    propertyName: nameof(Options),
    returnType: typeof(ObservableCollection<RadioOption>),
    declaringType: typeof(CustomRadioButtonControl),
    defaultValue: null,
    defaultBindingMode: BindingMode.OneWay,
    propertyChanged: OnOptionsChanged
  );

  /// <summary>
  /// TwoWay binding lets a choice made inside the control flow back to the bound source.
  /// </summary>
  public static readonly BindableProperty SelectedOptionProperty = BindableProperty.Create(
    propertyName: nameof(SelectedOption),
    returnType: typeof(RadioOption),
    declaringType: typeof(CustomRadioButtonControl),
    defaultValue: null,
    defaultBindingMode: BindingMode.TwoWay,
    propertyChanged: OnSelectedOptionChanged
  );

  #endregion

  #region Public Properties

  public ObservableCollection<RadioOption> Options {
    get => (ObservableCollection<RadioOption>)GetValue(OptionsProperty);
    set => SetValue(OptionsProperty, value);
  }

  public RadioOption SelectedOption {
    get => (RadioOption)GetValue(SelectedOptionProperty);
    set => SetValue(SelectedOptionProperty, value);
  }

  #endregion

  #region Event

  private static void OnOptionsChanged(BindableObject bindable, object oldValue, object newValue) {
    // Unhooking the replaced options stops them from changing this control's selection.
    if (bindable is CustomRadioButtonControl oldControl && oldValue is ObservableCollection<RadioOption> oldOptions) {
      foreach (var option in oldOptions) {
        option.PropertyChanged -= oldControl.OnOptionPropertyChanged;
      }
    }
    if (bindable is CustomRadioButtonControl control && newValue is ObservableCollection<RadioOption> options) {
      control.UpdateOptions(options);
    }
  }

  private static void OnSelectedOptionChanged(BindableObject bindable, object oldValue, object newValue) {
    // A null SelectedOption leaves every IsSelected flag as it was.
    if (bindable is CustomRadioButtonControl control && newValue is RadioOption selectedOption && control.Options != null) {
      foreach (var option in control.Options) {
        // For example, with options A, B and C, where B is selected, setting SelectedOption to C
        // makes A false, B false and C true.
        option.IsSelected = option == selectedOption;
      }
    }
  }

  #endregion

  #region Functions

  private void UpdateOptions(ObservableCollection<RadioOption> options) {
    foreach (var option in options) {
      option.PropertyChanged += OnOptionPropertyChanged;
    }
  }

  private void OnOptionPropertyChanged(object sender, PropertyChangedEventArgs e) {
    // Only a change to true acts here. Clearing another option raises this event again, but that
    // call fails the IsSelected test, so it does not recurse.
    if (sender is RadioOption option && e.PropertyName == nameof(RadioOption.IsSelected) && option.IsSelected) {
      foreach (var otherOption in Options) {
        if (otherOption != option && otherOption.IsSelected) {
          otherOption.IsSelected = false;
        }
      }
      SelectedOption = option;
    }
  }

  #endregion
}
