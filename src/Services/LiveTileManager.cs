/*
 * Pushes messages to the app's live tile and badge through an injected notification wrapper, which
 * the constructor requires. Update clears the tile, then takes each message that has tile content
 * and is not an in-app advertisement, parses that content as tile XML and sends it as a tile
 * notification. A failure on one message is swallowed, so the rest are still sent.
 */
using Common.Model.Messaging;
using System;
using System.Collections.Generic;
using Windows.Data.Xml.Dom;
using Windows.UI.Notifications;

namespace Common.Services
{
    public sealed class LiveTileManager : ILiveTileManager
    {
        private readonly INotificationTemplateWrapper _templateWrapper;
        public LiveTileManager(INotificationTemplateWrapper templateWrapper)
        {
            if (templateWrapper != null)
            {
                this._templateWrapper = templateWrapper;
            }
            else
            {
                throw new ArgumentNullException("templateWrapper");
            }
        }

        public void UpdateBadge(int badgeCount)
        {
            this._templateWrapper.UpdateBadgeCount(badgeCount);
        }

        public void ClearBadge()
        {
            this._templateWrapper.ClearBadge();
        }

        public void Update(IEnumerable<EvritraMessage> messageList)
        {
            ShowMessagesOnTile(messageList);

        }

        private void ShowMessagesOnTile(IEnumerable<EvritraMessage> messageList)
        {
            // A null list does nothing at all, so the tile is not cleared. An empty list clears
            // the tile and sends nothing.
            if (messageList != null)
            {
                this._templateWrapper.ClearLiveTile();

                foreach (var message in messageList)
                {
                    try
                    {
                        // Messages in the InAppAdvertisement category never reach the tile, and
                        // neither do null messages or messages without content.
                        if (message != null &&
                            message.MessageContent != null &&
                            message.MessageCategory != MessageType.InAppAdvertisement
                            )
                        {
                            CDataField tile = message.MessageContent.Tile;
                            if (tile != null)
                            {
                                XmlDocument xmlDoc = new XmlDocument();
                                // LoadXml throws on malformed markup, and the catch below skips
                                // only that message.
                                xmlDoc.LoadXml(tile.ToString());

                                if (xmlDoc != null)
                                {
                                    TileNotification tileNotification = new TileNotification(xmlDoc);
                                    this._templateWrapper.UpdateTileWithNotification(tileNotification);
                                    // Called after each notification is sent, not once per batch.
                                    this._templateWrapper.EnableNotificationQueue(true);
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }


        }
    }
}
