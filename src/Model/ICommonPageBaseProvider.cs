namespace Common.Model
{
    /// <summary>
    /// What a page's data context offers to CommonPageBase, which binds to these names.
    /// </summary>
    public interface ICommonPageBaseProvider
    {
        string BackgroundImagePath { get; }
        bool EnableDependencyNotifier { get; }
        string PageTitle { get; }
    }
}
