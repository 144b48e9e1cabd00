/*
 * Picks which message action a machine should take by comparing each action's country with the
 * machine's country code. The parameterless constructor resolves the system-information manager
 * once through the service locator, and both resolve methods rely on it. The message overload only
 * unwraps the action list and hands it to the list overload, which reads machine information and
 * chooses the action.
 */
using Common.Model;
using Common.Model.Messaging;
using Common.Services.ServiceLocator;
using Common.Utilities.Logging;
using MetroIoc;
using System;
using System.Threading.Tasks;

namespace Common.Services.Messaging
{
    public class MessageActionResolver : IMessageActionResolver
    {
        private ISystemInformationManager _systemInformation = null;

        /// <summary>
        /// If the locator yields no manager, every later list resolution logs an error and returns
        /// null.
        /// </summary>
        public MessageActionResolver()
        {
            var serviceManager = ServiceManager.GetInstance();

            this._systemInformation = serviceManager.Resolve<ISystemInformationManager>();
        }

        /// <summary>
        /// A null message or a null action list returns null without querying machine information.
        /// </summary>
        public async Task<MessageActionType> ResolveActionAsync(EvritraMessage message)
        {
            MessageActionType actionToBeTakenByMachine = null;

            if (message != null)
            {
                if (message.MessageActionList != null)
                {
                    actionToBeTakenByMachine = await ResolveActionAsync(message.MessageActionList);
                }
            }
            return actionToBeTakenByMachine;
        }

        /// <summary>
        /// Priority is an exact country match first, then an empty-country action, then a US
        /// action, else null; a null machine information is logged and also yields null.
        /// </summary>
        public async Task<MessageActionType> ResolveActionAsync(MessageActionListType actions)
        {
            MessageActionType actionToBeTakenByMachine = null;
            MessageActionType defaultCountryAction = null;

            MachineInformation.CountryCodeType defaultCountryCode = MachineInformation.CountryCodeType.US;

            if (actions != null)
            {
                MachineInformation machineInformation;
                if (this._systemInformation != null)
                {
                    machineInformation = await this._systemInformation.GetSystemInformationAsync();
                }
                else
                {
                    Logger.Log(LogSeverity.Error, "_systemInformation is null");
                    return actionToBeTakenByMachine;
                }

                if (machineInformation != null)
                {
                    var currentCoutryCode = machineInformation.CountryCode;

                    //Getting the action depend on current machine type
                    //1. use the first macted country code 
                    //2. use US only when not found any
                    foreach (var actionItem in actions)
                    {
                        // An exact match ends the loop at once, overriding any empty-country
                        // action recorded earlier.
                        if (actionItem.Country.Equals(currentCoutryCode.ToString(), StringComparison.OrdinalIgnoreCase))
                        {
                            actionToBeTakenByMachine = actionItem;
                            break;
                        }
                        else
                        {
                            //Verify wether the globalness is empty or not
                            if (actionItem.Country.Equals(string.Empty))
                            {
                                // The loop keeps going, so a later exact match still wins, and a
                                // later empty-country action replaces this one.
                                actionToBeTakenByMachine = actionItem;
                            }
                            else
                            {
                                if (actionItem.Country.Equals(defaultCountryCode.ToString(), StringComparison.OrdinalIgnoreCase))
                                {
                                    // Kept apart from the chosen action so it only applies when
                                    // nothing else was picked.
                                    defaultCountryAction = actionItem;
                                }
                            }
                        }
                    }

                    //Did not hit any matched CountryCode, use the default .. verify USE or ''
                    if (actionToBeTakenByMachine == null)
                    {
                        // Example: actions US, empty, JP on a machine with code FR select the
                        // empty-country action; actions US, JP alone select US.
                        actionToBeTakenByMachine = defaultCountryAction;
                    }

                }
                else
                {
                    Logger.Log(LogSeverity.Error, "GetSystemInformationAsync returned null");
                }
            }

            return actionToBeTakenByMachine;
        }
    }
}
