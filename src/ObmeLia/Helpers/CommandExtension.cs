/*
 * Attached properties that make any View respond to touch by adding a CommunityToolkit
 * TouchBehavior that runs the bound command. Setting Command or AnimationCommand builds a
 * TouchBehavior from the new command and the view's current CommandParameter. Changing
 * CommandParameter later pushes the new value into every TouchBehavior already on the view, so the
 * parameter may be set before or after the command. Replacing a previously set command of either
 * kind first clears the view's whole Behaviors collection, including behaviors added by the other
 * property or by anything else.
 */
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui.Controls;
using System.Windows.Input;

namespace ObmeLia.Helpers;

public static class CommandExtension
{
    /// <summary>
    /// Works like Command, except that its behavior also shrinks the view while it is pressed.
    /// </summary>
    public static readonly BindableProperty AnimationCommandProperty =
        BindableProperty.CreateAttached(
            "AnimationCommand",
            typeof(ICommand),
            typeof(CommandExtension),
            default(ICommand),
            propertyChanged: OnAnimationCommandChanged);

    public static ICommand GetAnimationCommand(BindableObject view) => (ICommand)view.GetValue(AnimationCommandProperty);
    public static void SetAnimationCommand(BindableObject view, ICommand value) => view.SetValue(AnimationCommandProperty, value);

    public static readonly BindableProperty CommandProperty =
        BindableProperty.CreateAttached(
            "Command",
            typeof(ICommand),
            typeof(CommandExtension),
            default(ICommand),
            propertyChanged: OnCommandChanged);

    public static ICommand GetCommand(BindableObject view) => (ICommand)view.GetValue(CommandProperty);
    public static void SetCommand(BindableObject view, ICommand value) => view.SetValue(CommandProperty, value);

    /// <summary>
    /// The handler only updates TouchBehaviors that are already attached. A value set before any
    /// command is read back by the command handlers when they create the behavior.
    /// </summary>
    public static readonly BindableProperty CommandParameterProperty =
        BindableProperty.CreateAttached(
            "CommandParameter",
            typeof(object),
            typeof(CommandExtension),
            default(object),
            propertyChanged: (b, o, n) => { if (b is View v) foreach (var t in v.Behaviors.OfType<TouchBehavior>()) t.CommandParameter = n; });

    public static object GetCommandParameter(BindableObject view) => view.GetValue(CommandParameterProperty);
    public static void SetCommandParameter(BindableObject view, object? value) => view.SetValue(CommandParameterProperty, value);

    private static void OnCommandChanged(BindableObject bindable, object oldValue, object newValue)
    {
        // Bindables that are not a View are ignored, because only View has a Behaviors collection.
        if (bindable is View view)
        {
            // При смене команды очищаем все поведения элемента
            if (oldValue != null)
            {
                // Removes every behavior on the view, not just the TouchBehavior added here.
                // Setting the command to null therefore clears everything and adds nothing.
                view.Behaviors.Clear();
            }

            if (newValue != null)
            {
                var behavior = new TouchBehavior
                {
                    Command = newValue as ICommand,
                    CommandParameter = GetCommandParameter(view)
                };

                view.Behaviors.Add(behavior);
            }
        }
    }

    private static void OnAnimationCommandChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is View view)
        {
            if (oldValue != null)
            {
                view.Behaviors.Clear();
            }

            if (newValue != null)
            {
                // A PressedScale of .8 scales the view to 80% of its size while it is touched.
                var behavior = new TouchBehavior
                {
                    Command = newValue as ICommand,
                    CommandParameter = GetCommandParameter(view),
                    PressedScale = .8f
                };
                view.Behaviors.Add(behavior);
            }
        }
    }
}
