/*
 * Declares a Grid subclass whose empty constructor adds no children or behavior.
 */
namespace ObmeLia.Controls;

public class KeyboardView : Grid
{
	public KeyboardView()
	{
	}
}
