namespace Common.ViewModel
{
    /// <summary>
    /// An item that gives screen readers a title; list and grid views bind its container's
    /// automation name to AccessibleTitle.
    /// </summary>
    public interface IAccessibilityReadableItem
    {
        string AccessibleTitle { get; }
    }
}
