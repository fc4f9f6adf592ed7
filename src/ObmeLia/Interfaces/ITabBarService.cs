/*
 * Declares a single operation for showing or hiding the tab bar.
 */
namespace ObmeLia.Interfaces;

public interface ITabBarService
{
    void SetTabBarVisibility(bool isVisible);
}
