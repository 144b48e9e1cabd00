/*
 * Supplies messages by id from a fixed in-memory list that the constructor builds, holding one
 * registration prompt. The request method finishes synchronously and returns null for any id not
 * in the list. When this agent feeds MessageManager.AddMessageAsync, any other id therefore gives
 * that method nothing to store.
 */
using Common.Model.Messaging;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using System;

namespace Common.Services.Messaging
{
    public class TemporaryMessageRequestAgent : IMessageRequestAgent
    {
        private readonly List<EvritraMessage> _temporaryMessages;

        public TemporaryMessageRequestAgent()
        {
            _temporaryMessages = new List<EvritraMessage>();
            // Dates come from the local clock at construction, so each instance stamps its message
            // as created now and expiring one year later. The fixed Id is what callers must
            // request to get this message back. Tile and toast markup are kept as raw strings
            // inside CDataField wrappers.
            EvritraMessage registrationMessage = new EvritraMessage
            {
                Id = new Guid("{A8F14FE9-F21D-4BCD-A724-37DB0E28BDDA}"),
                DateCreated = new MessageDateStamp(DateTime.Now),
                DateExpired = new MessageDateStamp(DateTime.Now.AddYears(1)),
                Publisher = "Evritra",
                Priority = MessagePriority.Medium,
                MessageCategory = MessageType.CriticalAlert,
                MessageFilter = new MessageFilter()
                {
                    Target = "Sections_Registration.Register"
                },
                MessageActionList = new MessageActionListType()
                {
                    new MessageActionType(MessageActionTypes.Protocol, "evritra-metro-support:Sections_Registration")
                },
                MessageContent = new MessageContent()
                {
                    Tile = new CDataField("<Tile><visual version='1' lang='en-US'><binding template='TileWideImageAndText01'><image id='1' src='ms-appx:///Sections_Registration/Assets/SupportMsgRegister1x2.png'/><text id='1'>Please register.</text></binding><binding template='TileSquarePeekImageAndText04'><image id='1' src='ms-appx:///Sections_Registration/Assets/SupportMsgRegister1x2.png'/><text id='1'>Please register.</text></binding></visual></Tile>"),
                    Toast = new CDataField("<toast><visual lang='en-US'><binding template='ToastText01'><text id='1'>Please register</text></binding></visual></toast>"),
                },
                MessageState = new EvritraMessage.MessageStateCollection()
                {
                    HasBeenDisplayed = false,
                    HasToastBeenDisplayed = false
                }
            };
            _temporaryMessages.Add(registrationMessage);
        }

        public Task<EvritraMessage> RequestMessageAsync(Guid id)
        {
            EvritraMessage message = null;
            if (_temporaryMessages != null && _temporaryMessages.Any())
            {
                // Lookup is by Id equality, and an unknown id yields null.
                message = _temporaryMessages.FirstOrDefault(x => x.Id.Equals(id));
            }
            // Wraps the result in an already completed task because no asynchronous work is
            // needed.
            return Task.FromResult(message);
        }
    }
}
