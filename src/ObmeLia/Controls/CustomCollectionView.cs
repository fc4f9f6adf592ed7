namespace ObmeLia.Controls;

/// <summary>A CollectionView whose SelectedItem follows the tapped item.</summary>
public class CustomCollectionView : CollectionView
{
    public CustomCollectionView()
    {
        SelectionMode = SelectionMode.Single;
    }
}
