using System;
using System.Threading.Tasks;

namespace Common.Utilities.Ui
{
    /// <summary>
    /// Builds and shows a message dialog with buttons.
    /// </summary>
    public interface IMessageDialogeManager
    {
        void Create(string content, string title);
        void Add(string id, string label, Action action);
        Task<bool> ShowAsync();
    }
}
