using System.Collections.Generic;
using Common.Model.Messaging;

namespace Common.Services
{
    /// <summary>
    /// Shows messages and a count on the application's live tile.
    /// </summary>
    public interface ILiveTileManager
    {
        void Update(IEnumerable<EvritraMessage> messageList);
        void UpdateBadge(int badgeCount);
        void ClearBadge();
    }
}
