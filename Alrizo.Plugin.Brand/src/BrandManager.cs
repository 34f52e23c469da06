/*
 * Connects the host's event system to a single brand plugin that is loaded at run time, and
 * carries data in both directions. On the inbound side, InitializePlugin registers sixteen event
 * types and HandleEventPlugin switches on each event's type. Each Handle method then calls the
 * brand, either directly or through a Send method, and turns the brand's result or exception into
 * a POSEventResult code with error text on the event. On the outbound side, once a
 * StartAppFinishedEvent has initialized the brand, the brand's callbacks are bound to methods that
 * push data objects through TransactionBuilder and return a BrandResult to the brand. All of these
 * paths share the _brand field, so calls must come in this order: LoadBrand sets _brand,
 * StartAppFinished wires the callbacks, and a successful StopApp unwires them and clears _brand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

using Alrizo.Biz.Events;
using Alrizo.Brand.Interfaces;
using Alrizo.Core;
using Alrizo.Core.Interfaces;
using Alrizo.Objects;

namespace Alrizo.Plugin
{
    /// <summary>
    /// Derives from POSPlugin and overrides its Name, Type, InitializePlugin, CleanupPlugin and
    /// HandleEventPlugin members. The host reaches the brand only through these overrides and the
    /// events registered in InitializePlugin.
    /// </summary>
    public class BrandManager : POSPlugin
    {
        /// <summary>
        /// The one loaded brand plugin. It is assigned only in HandleLoadBrandEvent and set back to
        /// null only after Cleanup succeeds in HandleStopAppEvent. Most properties and handlers
        /// test it for null because events can arrive before loading or after stopping.
        /// </summary>
        private IBrandPlugin _brand = null;
        /// <summary>
        /// The last resync thread started by SendPOSResyncToBrand. Nothing resets it to null, so
        /// after the first resync it refers to a thread that is either running or finished, and
        /// Join is used to tell the two apart.
        /// </summary>
        private Thread _resyncWorker = null;

        /// <summary>
        /// The next three identity properties return an empty or "UNKNOWN" value while no brand is
        /// loaded, so callers may read them before loading without a null check.
        /// </summary>
        public string AutoConfirmUserID { get { string id = ""; if (_brand != null) { id = _brand.AutoConfirmUserID; } return (id); } }
        /// <summary>
        /// AutoConfirmUserID and AutoConfirmUserName fall back to an empty string, while Product,
        /// Secret and StoreId fall back to "UNKNOWN". Code that checks these values to see whether
        /// a brand is loaded must allow for both fallbacks.
        /// </summary>
        public string AutoConfirmUserName { get { string name = ""; if (_brand != null) { name = _brand.AutoConfirmUserName; } return (name); } }
        public override string Name { get { return ("BrandManager"); } }
        /// <summary>
        /// The file-name wildcard that HandleLoadBrandEvent passes to BrandPluginController
        /// together with the plugin directory. The same text appears in the load failure messages,
        /// so the log shows which pattern matched nothing.
        /// </summary>
        public string PluginPattern { get { return ("Alrizo.Brand.Plugins.*.dll"); } }
        public string Product { get { string name = "UNKNOWN"; if (_brand != null) { name = _brand.Name; } return (name); } }
        public string Secret { get { string secret = "UNKNOWN"; if (_brand != null) { secret = _brand.Secret; } return (secret); } }
        public string StoreId { get { string id = "UNKNOWN"; if (_brand != null) { id = _brand.Id; } return (id); } }
        /// <summary>
        /// Identifies this plugin to the host as the brand plugin through the POSPluginType.Brand
        /// constant, alongside the fixed Name "BrandManager".
        /// </summary>
        public override int Type { get { return (POSPluginType.Brand); } }

        /// <summary>
        /// Unlike the properties above, these two read _brand directly and throw when no brand is
        /// loaded.
        /// </summary>
        public string ProductVersion { get { return (_brand.POSVersion); } }
        /// <summary>
        /// HandleLoadBrandEvent writes both version values to the log as soon as a brand loads, so
        /// they can be checked there even when reading these properties would throw.
        /// </summary>
        public string PluginVersion { get { return (_brand.Version); } }
        /// <summary>
        /// Returns false when no brand is loaded; otherwise the brand decides.
        /// </summary>
        public bool AutoConfirm(Order order)
        {
            // Starts as false, so an order is never auto-confirmed unless a loaded brand
            // explicitly returns true.
            bool auto = (false);

            if (_brand != null)
            {
                // The order is passed to the brand unchanged. Nothing here catches exceptions, so
                // an exception thrown by the brand reaches the caller of AutoConfirm.
                auto = _brand.IsAutoConfirm(order);
            }

            return (auto);
        }
        /// <summary>
        /// Follows the same rule as AutoConfirm: no loaded brand means false, otherwise the brand's
        /// IsAutoFulfill decides. Exceptions from the brand pass through to the caller.
        /// </summary>
        public bool AutoFulfill(Order order)
        {
            bool auto = (false);

            if (_brand != null)
            {
                auto = _brand.IsAutoFulfill(order);
            }

            return (auto);
        }

        /// <summary>
        /// Reports success without touching the brand. Detaching the callbacks and releasing _brand
        /// happen only in HandleStopAppEvent, so an orderly shutdown depends on a StopAppEvent
        /// being delivered.
        /// </summary>
        protected override bool CleanupPlugin()
        {
            return (true);
        }
        /// <summary>
        /// Routes each registered event type to its handler. A type without a case is logged and
        /// fails. A null event returns success without doing anything.
        /// </summary>
        protected override int HandleEventPlugin(IPOSEvent posEvent)
        {
            // Each case below overwrites this value with its handler's code. The initial Ok
            // remains only when the event is null and the switch is skipped.
            int ret = (POSEventResult.Ok);

            if (posEvent != null)
            {
                // Each case casts with 'as' to the class whose EventType matched. When an event's
                // class differs from its type constant, the handler receives null. The order, POS
                // and passthrough handlers treat that as a failure, while the load, start and stop
                // handlers still run and only skip writing an error onto the event.
                switch (posEvent.Type)
                {
                    case LoadBrandEvent.EventType:
                        {
                            ret = HandleLoadBrandEvent(posEvent as LoadBrandEvent);
                            break;
                        }
                    case OrderPassthroughEvent.EventType:
                        {
                            ret = HandleOrderPassthroughEvent(posEvent as OrderPassthroughEvent);
                            break;
                        }
                    case OrderUpsertEvent.EventType:
                        {
                            ret = HandleOrderUpsertEvent(posEvent as OrderUpsertEvent);
                            break;
                        }
                    case POSAddItemEvent.EventType:
                        {
                            ret = HandlePOSAddItemEvent(posEvent as POSAddItemEvent);
                            break;
                        }
                    case POSAddPaymentEvent.EventType:
                        {
                            ret = HandlePOSAddPaymentEvent(posEvent as POSAddPaymentEvent);
                            break;
                        }
                    case POSLoginEvent.EventType:
                        {
                            ret = HandlePOSLoginEvent(posEvent as POSLoginEvent);
                            break;
                        }
                    case POSPassthroughEvent.EventType:
                        {
                            ret = HandlePOSPassthroughEvent(posEvent as POSPassthroughEvent);
                            break;
                        }
                    case POSQueryCheckEvent.EventType:
                        {
                            ret = HandlePOSQueryCheckEvent(posEvent as POSQueryCheckEvent);
                            break;
                        }
                    case POSQueryPaymentEvent.EventType:
                        {
                            ret = HandlePOSQueryPaymentEvent(posEvent as POSQueryPaymentEvent);
                            break;
                        }
                    case POSQuerySaleEvent.EventType:
                        {
                            ret = HandlePOSQuerySaleEvent(posEvent as POSQuerySaleEvent);
                            break;
                        }
                    case POSReorderItemEvent.EventType:
                        {
                            ret = HandlePOSReorderItemEvent(posEvent as POSReorderItemEvent);
                            break;
                        }
                    // A resync event is answered as soon as its worker thread starts. The brand's
                    // work continues on that thread after this dispatch returns.
                    case POSResyncEvent.EventType:
                        {
                            ret = HandlePOSResyncEvent(posEvent as POSResyncEvent);
                            break;
                        }
                    case POSStartCheckEvent.EventType:
                        {
                            ret = HandlePOSStartCheckEvent(posEvent as POSStartCheckEvent);
                            break;
                        }
                    case ResourcePassthroughEvent.EventType:
                        {
                            ret = HandleResourcePassthroughEvent(posEvent as ResourcePassthroughEvent);
                            break;
                        }
                    // This case depends on LoadBrand having run earlier, because initializing the
                    // brand and wiring its callbacks both need _brand to be set already.
                    case StartAppFinishedEvent.EventType:
                        {
                            ret = HandleStartAppFinishedEvent(posEvent as StartAppFinishedEvent);
                            break;
                        }
                    // Stop is the only inbound path that can set _brand back to null, and it does
                    // so only when the brand's Cleanup succeeds.
                    case StopAppEvent.EventType:
                        {
                            ret = HandleStopAppEvent(posEvent as StopAppEvent);
                            break;
                        }
                    // Reached by any event whose Type matches none of the cases. The name and
                    // numeric type are both logged, so the unhandled type can be identified from
                    // the log alone.
                    default:
                        {
                            LogError("BrandManager is missing handler: [{0}:{1}].", posEvent.Name, posEvent.Type);
                            ret = POSEventResult.Fail;
                            break;
                        }
                }
            }

            return (ret);
        }
        /// <summary>
        /// Every type registered here must have a case in HandleEventPlugin, or it falls into the
        /// default failure branch.
        /// </summary>
        protected override bool InitializePlugin()
        {
            // The method returns true unconditionally. Nothing from the sixteen registration calls
            // is inspected, so initialization cannot fail here.
            bool ret = (true);

            // Each registration passes this instance as the receiver for that event type. Events
            // of these types then come back through HandleEventPlugin, which must have a matching
            // case.
            EventManager.RegisterEvent(LoadBrandEvent.EventType, this);
            EventManager.RegisterEvent(OrderPassthroughEvent.EventType, this);
            EventManager.RegisterEvent(OrderUpsertEvent.EventType, this);
            EventManager.RegisterEvent(POSAddItemEvent.EventType, this);
            EventManager.RegisterEvent(POSAddPaymentEvent.EventType, this);
            EventManager.RegisterEvent(POSLoginEvent.EventType, this);
            EventManager.RegisterEvent(POSPassthroughEvent.EventType, this);
            EventManager.RegisterEvent(POSQueryCheckEvent.EventType, this);
            EventManager.RegisterEvent(POSQueryPaymentEvent.EventType, this);
            EventManager.RegisterEvent(POSQuerySaleEvent.EventType, this);
            EventManager.RegisterEvent(POSReorderItemEvent.EventType, this);
            EventManager.RegisterEvent(POSResyncEvent.EventType, this);
            EventManager.RegisterEvent(POSStartCheckEvent.EventType, this);
            EventManager.RegisterEvent(ResourcePassthroughEvent.EventType, this);
            EventManager.RegisterEvent(StartAppFinishedEvent.EventType, this);
            EventManager.RegisterEvent(StopAppEvent.EventType, this);

            return (ret);
        }

        /// <summary>
        /// Resolves assemblies the runtime cannot find. An assembly already loaded in the domain
        /// with the same full name is reused first; otherwise a dll named after the simple assembly
        /// name is loaded from the plugin directory. Resource assemblies are skipped so satellite
        /// lookups fall back normally.
        /// </summary>
        private Assembly AssemblyResolve(object sender, ResolveEventArgs args)
        {
            // Stays empty unless the assembly is not already loaded and the method has to build a
            // file name from the requested assembly name.
            string filePart = "";
            Assembly assembly = null;

            try
            {
                // The check looks for ".resources" anywhere in the requested full name. Returning
                // null for such requests tells the runtime the name was not resolved here.
                if (!args.Name.Contains(".resources"))
                {
                    assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.FullName == args.Name);

                    if (assembly == null)
                    {
                        // The simple name is the part of the full assembly name before the first
                        // comma. For example, "Foo.Bar, Version=..." becomes "Foo.Bar.dll".
                        filePart = args.Name.Split(',')[0] + ".dll".ToLower();

                        // The file is looked up only in EventManager.PluginDirectory. A missing or
                        // unloadable file throws inside the try, and the catch turns that into a
                        // null result plus a logged exception.
                        assembly = Assembly.LoadFrom(System.IO.Path.Combine(EventManager.PluginDirectory, filePart));
                    }
                }
            }
            catch (Exception e)
            {
                // Returning null lets the runtime report its own load failure for the original
                // request, rather than this handler throwing out of the resolve callback.
                assembly = null;
                LogException(e);
            }

            return (assembly);
        }

        /// <summary>
        /// Passes an order action straight to the brand. Errors are copied to both the response and
        /// the event, so the caller sees the brand's detail message.
        /// </summary>
        private int HandleOrderPassthroughEvent(OrderPassthroughEvent posEvent)
        {
            // Holds the brand's reply. A null reply is treated as a failure separately from a
            // reply flagged as an error.
            BrandResult result = null;
            int ret = (POSEventResult.Ok);

            try
            {
                LogDebug("Handle Order Passthrough Event.");

                if (posEvent != null)
                {
                    if (_brand != null)
                    {
                        // Action and Order are handed to the brand unchanged. The brand alone
                        // interprets the action, and this method looks only at the error flag and
                        // messages of the reply.
                        result = _brand.OrderPassthrough(posEvent.Action, posEvent.Order);

                        if (result != null)
                        {
                            // On error, the Response is written before the event's own error.
                            // DetailErrorMessage reaches only the Response, while the event and
                            // the log carry ErrorMessage alone.
                            if (result.IsError == true)
                            {
                                posEvent.Response.SetError(result.ErrorMessage, result.DetailErrorMessage);
                                ret = POSEventResult.Fail;
                                posEvent.SetError("BrandResponse [{0}].", result.ErrorMessage);
                                LogError("BrandResponse [{0}].", result.ErrorMessage);
                            }
                        }
                        else
                        {
                            // A null reply is a failure with the fixed text "Null Response" and an
                            // empty detail on the Response, and a separate message on the event.
                            posEvent.Response.SetError("Null Response", "");
                            ret = POSEventResult.Fail;
                            posEvent.SetError("Brand returned a null response.");
                            LogError("Brand returned a null response.");
                        }
                    }
                    else
                    {
                        // With no brand loaded, ret stays Ok and the Response is not touched, so
                        // the caller sees success with no data. Only the log records the missing
                        // brand.
                        LogError("No brand dll is registered.");
                    }
                }
                else
                {
                    ret = POSEventResult.Fail;
                    LogError("Order Passthrough Event is null.");
                }
            }
            catch (Exception e)
            {
                // An exception from the brand is reported on both the Response and the event, in
                // the same way as the error path above, and then logged in full.
                ret = POSEventResult.Fail;
                if (posEvent != null)
                {
                    posEvent.Response.SetError("Exception", e.Message);
                    posEvent.SetError("Exception: {0}", e.Message);
                }
                LogException(e);
            }

            return (ret);
        }
        private int HandleOrderUpsertEvent(OrderUpsertEvent posEvent)
        {
            // Starts as Ok and is replaced by SendOrderToBrand's code, or by Fail on a null event
            // or an exception.
            int ret = (POSEventResult.Ok);

            try
            {
                LogDebug("Handle Order Upsert Event.");

                if (posEvent != null)
                {
                    // SendOrderToBrand does its own checks for a null order and a missing brand,
                    // and its own error reporting. This wrapper adds only the debug log and the
                    // exception handling.
                    ret = SendOrderToBrand(posEvent);
                }
                else
                {
                    ret = POSEventResult.Fail;
                    LogError("Order Upsert Event is null.");
                }
            }
            catch (Exception e)
            {
                // Exceptions are copied to both the event and its Response, as in the order
                // passthrough handler. The add item, add payment, login, query, reorder and start
                // check handlers set only the event error.
                ret = POSEventResult.Fail;
                if (posEvent != null)
                {
                    posEvent.SetError("Exception: {0}", e.Message);
                    posEvent.Response.SetError("Exception", e.Message);
                }
                LogException(e);
            }

            return (ret);
        }
        /// <summary>
        /// The POS handlers that follow share one shape: log, delegate to the matching Send method,
        /// fail on a null event, and turn any exception into Fail with its message on the event.
        /// </summary>
        private int HandlePOSAddItemEvent(POSAddItemEvent posEvent)
        {
            int ret = (POSEventResult.Ok);

            try
            {
                LogDebug("Handle POS Add Item Event.");

                if (posEvent != null)
                {
                    // Whether a missing brand counts as a failure is decided inside the Send
                    // method. For add item it does not, so this can return Ok with no response.
                    ret = SendPOSAddItemToBrand(posEvent);
                }
                else
                {
                    ret = POSEventResult.Fail;
                    LogError("POS Add Item Event is null.");
                }
            }
            catch (Exception e)
            {
                ret = POSEventResult.Fail;
                if (posEvent != null)
                {
                    posEvent.SetError("Exception: {0}", e.Message);
                }
                LogException(e);
            }

            return (ret);
        }
        /// <summary>
        /// Follows the same wrapper shape as add item, delegating to SendPOSAddPaymentToBrand,
        /// which also returns Ok when no brand is loaded.
        /// </summary>
        private int HandlePOSAddPaymentEvent(POSAddPaymentEvent posEvent)
        {
            int ret = (POSEventResult.Ok);

            try
            {
                LogDebug("Handle POS Add Payment Event.");

                if (posEvent != null)
                {
                    ret = SendPOSAddPaymentToBrand(posEvent);
                }
                else
                {
                    ret = POSEventResult.Fail;
                    LogError("POS Add Payment Event is null.");
                }
            }
            catch (Exception e)
            {
                ret = POSEventResult.Fail;
                if (posEvent != null)
                {
                    posEvent.SetError("Exception: {0}", e.Message);
                }
                LogException(e);
            }

            return (ret);
        }
        /// <summary>
        /// Follows the same wrapper shape. Here the Send method itself sets an event error when no
        /// brand is loaded, so a login never silently succeeds without a brand.
        /// </summary>
        private int HandlePOSLoginEvent(POSLoginEvent posEvent)
        {
            int ret = (POSEventResult.Ok);

            try
            {
                LogDebug("Handle POS Login Event.");

                if (posEvent != null)
                {
                    ret = SendPOSLoginToBrand(posEvent);
                }
                else
                {
                    ret = POSEventResult.Fail;
                    LogError("POS Login Event is null.");
                }
            }
            catch (Exception e)
            {
                ret = POSEventResult.Fail;
                if (posEvent != null)
                {
                    posEvent.SetError("Exception: {0}", e.Message);
                }
                LogException(e);
            }

            return (ret);
        }
        /// <summary>
        /// This wrapper also writes the exception to the Response, because
        /// SendPOSPassthroughToBrand stores its result on the existing Response instead of
        /// replacing it.
        /// </summary>
        private int HandlePOSPassthroughEvent(POSPassthroughEvent posEvent)
        {
            int ret = (POSEventResult.Ok);

            try
            {
                LogDebug("Handle POS Passthrough Event.");

                if (posEvent != null)
                {
                    ret = SendPOSPassthroughToBrand(posEvent);
                }
                else
                {
                    ret = POSEventResult.Fail;
                    LogError("POS Passthrough Event is null.");
                }
            }
            catch (Exception e)
            {
                ret = POSEventResult.Fail;
                if (posEvent != null)
                {
                    posEvent.SetError("Exception: {0}", e.Message);
                    posEvent.Response.SetError("Exception", e.Message);
                }
                LogException(e);
            }

            return (ret);
        }
        /// <summary>
        /// Follows the same wrapper shape, delegating to SendPOSQueryCheckToBrand. Only the event
        /// error is set on an exception.
        /// </summary>
        private int HandlePOSQueryCheckEvent(POSQueryCheckEvent posEvent)
        {
            int ret = (POSEventResult.Ok);

            try
            {
                LogDebug("Handle POS Query Check Event.");

                if (posEvent != null)
                {
                    ret = SendPOSQueryCheckToBrand(posEvent);
                }
                else
                {
                    ret = POSEventResult.Fail;
                    LogError("POS Query Check Event is null.");
                }
            }
            catch (Exception e)
            {
                ret = POSEventResult.Fail;
                if (posEvent != null)
                {
                    posEvent.SetError("Exception: {0}", e.Message);
                }
                LogException(e);
            }

            return (ret);
        }
        /// <summary>
        /// Follows the same wrapper shape, delegating to SendPOSQueryPaymentToBrand. Only the event
        /// error is set on an exception.
        /// </summary>
        private int HandlePOSQueryPaymentEvent(POSQueryPaymentEvent posEvent)
        {
            int ret = (POSEventResult.Ok);

            try
            {
                LogDebug("Handle POS Query Payment Event.");

                if (posEvent != null)
                {
                    ret = SendPOSQueryPaymentToBrand(posEvent);
                }
                else
                {
                    ret = POSEventResult.Fail;
                    LogError("POS Query Payment Event is null.");
                }
            }
            catch (Exception e)
            {
                ret = POSEventResult.Fail;
                if (posEvent != null)
                {
                    posEvent.SetError("Exception: {0}", e.Message);
                }
                LogException(e);
            }

            return (ret);
        }
        /// <summary>
        /// ret is assigned on every path, including the catch, so it needs no initial value.
        /// </summary>
        private int HandlePOSQuerySaleEvent(POSQuerySaleEvent posEvent)
        {
            int ret;

            try
            {
                LogDebug("Handle POS Query Sale Event.");

                if (posEvent != null)
                {
                    ret = SendPOSQuerySaleToBrand(posEvent);
                }
                else
                {
                    ret = POSEventResult.Fail;
                    LogError("POS Query Sale Event is null.");
                }
            }
            catch (Exception e)
            {
                ret = POSEventResult.Fail;
                // The null-conditional call skips the event error when the event itself is null,
                // in the same way as the explicit null checks in the sibling handlers.
                posEvent?.SetError("Exception: {0}", e.Message);
                LogException(e);
            }

            return (ret);
        }
        /// <summary>
        /// Follows the same wrapper shape, delegating to SendPOSReorderItemToBrand, which returns
        /// Ok when no brand is loaded.
        /// </summary>
        private int HandlePOSReorderItemEvent(POSReorderItemEvent posEvent)
        {
            int ret = (POSEventResult.Ok);

            try
            {
                LogDebug("Handle POS Reorder Item Event.");

                if (posEvent != null)
                {
                    ret = SendPOSReorderItemToBrand(posEvent);
                }
                else
                {
                    ret = POSEventResult.Fail;
                    LogError("POS Reorder Item Event is null.");
                }
            }
            catch (Exception e)
            {
                ret = POSEventResult.Fail;
                if (posEvent != null)
                {
                    posEvent.SetError("Exception: {0}", e.Message);
                }
                LogException(e);
            }

            return (ret);
        }
        /// <summary>
        /// Delegates to SendPOSResyncToBrand, which only starts a worker thread, so an exception
        /// here can come only from starting that thread, not from the brand's resync.
        /// </summary>
        private int HandlePOSResyncEvent(POSResyncEvent posEvent)
        {
            int ret = (POSEventResult.Ok);

            try
            {
                LogDebug("Handle POS Resync Event.");

                if (posEvent != null)
                {
                    ret = SendPOSResyncToBrand(posEvent);
                }
                else
                {
                    ret = POSEventResult.Fail;
                    LogError("POS Resync Event is null.");
                }
            }
            catch (Exception e)
            {
                ret = POSEventResult.Fail;
                if (posEvent != null)
                {
                    // Resync exceptions go to both the event and its Response, matching the
                    // passthrough and order handlers.
                    posEvent.SetError("Exception: {0}", e.Message);
                    posEvent.Response.SetError("Exception", e.Message);
                }
                LogException(e);
            }

            return (ret);
        }
        /// <summary>
        /// Follows the same wrapper shape, delegating to SendPOSStartCheckToBrand, which returns Ok
        /// when no brand is loaded.
        /// </summary>
        private int HandlePOSStartCheckEvent(POSStartCheckEvent posEvent)
        {
            int ret = (POSEventResult.Ok);

            try
            {
                LogDebug("Handle POS Start Check Event.");

                if (posEvent != null)
                {
                    ret = SendPOSStartCheckToBrand(posEvent);
                }
                else
                {
                    ret = POSEventResult.Fail;
                    LogError("POS Start Check Event is null.");
                }
            }
            catch (Exception e)
            {
                ret = POSEventResult.Fail;
                if (posEvent != null)
                {
                    posEvent.SetError("Exception: {0}", e.Message);
                }
                LogException(e);
            }

            return (ret);
        }
        /// <summary>
        /// Passes a resource request to the brand and, on success, returns the Params of the first
        /// result.
        /// </summary>
        private int HandleResourcePassthroughEvent(ResourcePassthroughEvent posEvent)
        {
            // Holds the brand's reply so that its error flag, messages and Results list can be
            // inspected below.
            BrandResult result = null;
            int ret = (POSEventResult.Ok);

            try
            {
                LogDebug("Handle Resource Passthrough Event.");

                if (posEvent != null)
                {
                    if (_brand != null)
                    {
                        // Only the Resource is passed to the brand. Unlike order passthrough,
                        // there is no separate action argument.
                        result = _brand.ResourcePassthrough(posEvent.Resource);

                        if (result != null)
                        {
                            // An error reply fills the Response with both messages and the event
                            // with ErrorMessage alone, so callers reading either one get the
                            // brand's text.
                            if (result.IsError == true)
                            {
                                posEvent.Response.SetError(result.ErrorMessage, result.DetailErrorMessage);
                                ret = POSEventResult.Fail;
                                posEvent.SetError("BrandResponse [{0}].", result.ErrorMessage);
                                LogError("BrandResponse [{0}].", result.ErrorMessage);
                            }
                            else if ((result.Results != null) && (result.Results.Count > 0))
                            {
                                posEvent.Response.Params = result.Results[0].Params;
                            }
                        }
                        else
                        {
                            posEvent.Response.SetError("Null Response", "");
                            ret = POSEventResult.Fail;
                            posEvent.SetError("Brand returned a null response.");
                            LogError("Brand returned a null response.");
                        }
                    }
                    else
                    {
                        // As with order passthrough, no loaded brand means success with an
                        // untouched Response. Only the log shows the request was not served.
                        LogError("No brand dll is registered.");
                    }
                }
                else
                {
                    ret = POSEventResult.Fail;
                    LogError("Resource Passthrough Event is null.");
                }
            }
            catch (Exception e)
            {
                ret = POSEventResult.Fail;
                if (posEvent != null)
                {
                    posEvent.Response.SetError("Exception", e.Message);
                    posEvent.SetError("Exception: {0}", e.Message);
                }
                LogException(e);
            }

            return (ret);
        }
        /// <summary>
        /// Loads the brand module from the plugin directory using the file pattern. Until this
        /// succeeds, _brand is null, and most handlers log "No brand dll is registered" and return.
        /// </summary>
        private int HandleLoadBrandEvent(LoadBrandEvent posEvent)
        {
            // The controller finds and loads the brand module. It is built again on every
            // LoadBrandEvent.
            BrandPluginController controller = null;
            int ret = (POSEventResult.Ok);

            try
            {
                LogDebug("Handle Load Brand Event.");

                // The controller receives the plugin directory and PluginPattern. Its Loaded,
                // Plugin and ErrorMessage members drive the three outcomes below.
                controller = new BrandPluginController(EventManager.PluginDirectory, PluginPattern);

                // When the controller reports it could not load, only a log entry is made and the
                // event still returns success. A loaded controller with no plugin is reported as a
                // failure.
                if (controller.Loaded == true)
                {
                    if (controller.Plugin != null)
                    {
                        // _brand is assigned before the logging, the resolver hook and the colour
                        // step, because SetUIColor and BrandInfoEvent both read it.
                        _brand = controller.Plugin;

                        LogInfo("Brand Plugin loaded [{0}] in directory [{1}].", _brand.Name, EventManager.PluginDirectory);
                        LogInfo("Brand Plugin version {0}.  POS Version {1}", _brand.Version, _brand.POSVersion);

                        // The assembly resolver is hooked only after a brand is loaded, so that
                        // the brand's dependencies can be found in the plugin directory.
                        AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolve;

                        // The colours are written before BrandInfoEvent is sent, so the stylesheet
                        // already holds the brand colour when listeners react to the brand being
                        // available.
                        SetUIColor();
                        // BrandInfoEvent carries the brand object itself to other listeners. The
                        // return value of SendEvent is not checked, so this event succeeds
                        // whatever the listeners do.
                        EventManager.SendEvent(new BrandInfoEvent(_brand));
                    }
                    else
                    {
                        // The controller loaded but found no plugin. This case fails the event and
                        // writes the directory and pattern into both the event error and the log.
                        ret = POSEventResult.Fail;
                        if (posEvent != null)
                        {
                            posEvent.SetError("No Plugins defined in directory [{0}] pattern [{1}].", EventManager.PluginDirectory, PluginPattern);
                        }
                        LogError("No Plugins defined in directory [{0}] pattern [{1}].", EventManager.PluginDirectory, PluginPattern);
                    }
                }
                else
                {
                    // controller.ErrorMessage carries the controller's own reason into this log
                    // entry. _brand stays as it was, which is null on a first load.
                    LogError("Failed to load plugins from directory [{0}] pattern [{1}].  {2}", EventManager.PluginDirectory, PluginPattern, controller.ErrorMessage);
                }
            }
            catch (Exception e)
            {
                // An exception from building the controller, or from the brand's Name and Version
                // getters, fails the event and is logged.
                ret = POSEventResult.Fail;
                if (posEvent != null)
                {
                    posEvent.SetError("Exception: {0}", e.Message);
                }
                LogException(e);
            }

            return (ret);
        }
        private int HandleStartAppFinishedEvent(StartAppFinishedEvent posEvent)
        {
            BrandResult result = null;
            // Starts as Ok and becomes Fail on a missing brand, a null reply, an error reply or an
            // exception.
            int ret = (POSEventResult.Ok);

            try
            {
                LogDebug("Handle Start App Finished Event.");

                // Initialize runs only after the application has finished starting. The brand's
                // outbound callbacks are connected only when it succeeds, so a brand that fails to
                // initialize can push no data.
                if (_brand != null)
                {
                    // Initialize runs on the thread that delivers this event, so this handler does
                    // not return until the brand's initialization finishes.
                    result = _brand.Initialize();

                    if (result != null)
                    {
                        if (result.IsError == false)
                        {
                            // Each of the 31 brand callbacks is bound to the method of the same
                            // name here. HandleStopAppEvent removes the same 31, so any callback
                            // added to this list must also be removed there.
                            _brand.SendCashTransaction += SendCashTransaction;
                            _brand.SendCashTransactions += SendCashTransactions;
                            _brand.SendDepartment += SendDepartment;
                            _brand.SendDepartments += SendDepartments;
                            _brand.SendDiscount += SendDiscount;
                            _brand.SendDiscounts += SendDiscounts;
                            _brand.SendEmployee += SendEmployee;
                            _brand.SendEmployees += SendEmployees;
                            _brand.SendItem += SendItem;
                            _brand.SendItems += SendItems;
                            _brand.SendMediaType += SendMediaType;
                            _brand.SendMediaTypes += SendMediaTypes;
                            _brand.SendOrderStatusChange += SendOrderStatusChange;
                            _brand.SendPOSObject += SendPOSObject;
                            _brand.SendPOSObjects += SendPOSObjects;
                            _brand.SendRevenueCenter += SendRevenueCenter;
                            _brand.SendRevenueCenters += SendRevenueCenters;
                            _brand.SendRevenueClass += SendRevenueClass;
                            _brand.SendRevenueClasses += SendRevenueClasses;
                            _brand.SendSale += SendSale;
                            _brand.SendSales += SendSales;
                            _brand.SendSchedule += SendSchedule;
                            _brand.SendSchedules += SendSchedules;
                            _brand.SendTable += SendTable;
                            _brand.SendTables += SendTables;
                            _brand.SendTax += SendTax;
                            _brand.SendTaxes += SendTaxes;
                            _brand.SendTimecard += SendTimecard;
                            _brand.SendTimecards += SendTimecards;
                            _brand.SendTransaction += SendTransaction;
                            _brand.SendDeleteResource += SendDeleteResource;
                        }
                        else
                        {
                            // Only ErrorMessage is reported. _brand is not cleared, so the inbound
                            // handlers keep calling a brand that failed to initialize.
                            ret = POSEventResult.Fail;
                            if (posEvent != null)
                            {
                                posEvent.SetError("BrandResponse [{0}].", result.ErrorMessage);
                            }
                            LogError("BrandResponse [{0}].", result.ErrorMessage);
                        }
                    }
                    else
                    {
                        // A null reply from Initialize is treated as a failure, and no callbacks
                        // are wired.
                        ret = POSEventResult.Fail;
                        if (posEvent != null)
                        {
                            posEvent.SetError("Brand returned a null response.");
                        }
                        LogError("Brand returned a null response.");
                    }
                }
                else
                {
                    // Unlike most inbound handlers, a missing brand fails this event, since no
                    // initialization or wiring can happen without one.
                    ret = POSEventResult.Fail;
                    if (posEvent != null)
                    {
                        posEvent.SetError("Brand Plugin is missing.");
                    }
                    LogError("Brand Plugin is missing");
                }
            }
            catch (Exception e)
            {
                ret = POSEventResult.Fail;
                if (posEvent != null)
                {
                    posEvent.SetError("Exception: {0}", e.Message);
                }
                LogException(e);
            }

            return (ret);
        }
        private int HandleStopAppEvent(StopAppEvent posEvent)
        {
            BrandResult result = null;
            // Starts as Ok, which is also the result when no brand is loaded and nothing needs
            // stopping.
            int ret = (POSEventResult.Ok);

            try
            {
                LogDebug("Handle Stop App Event.");

                // With no brand loaded, stopping is a no-op that succeeds.
                if (_brand != null)
                {
                    // The callbacks are detached and the brand reference dropped only when Cleanup
                    // succeeds. After a failed cleanup, _brand stays set.
                    result = _brand.Cleanup();

                    // A null reply from Cleanup is a failure, and the brand stays loaded with its
                    // callbacks attached.
                    if (result != null)
                    {
                        if (result.IsError == false)
                        {
                            // These removals mirror the additions in HandleStartAppFinishedEvent
                            // one for one, so the brand holds no references back into this
                            // instance afterwards.
                            _brand.SendCashTransaction -= SendCashTransaction;
                            _brand.SendCashTransactions -= SendCashTransactions;
                            _brand.SendDepartment -= SendDepartment;
                            _brand.SendDepartments -= SendDepartments;
                            _brand.SendDiscount -= SendDiscount;
                            _brand.SendDiscounts -= SendDiscounts;
                            _brand.SendEmployee -= SendEmployee;
                            _brand.SendEmployees -= SendEmployees;
                            _brand.SendItem -= SendItem;
                            _brand.SendItems -= SendItems;
                            _brand.SendMediaType -= SendMediaType;
                            _brand.SendMediaTypes -= SendMediaTypes;
                            _brand.SendOrderStatusChange -= SendOrderStatusChange;
                            _brand.SendPOSObject -= SendPOSObject;
                            _brand.SendPOSObjects -= SendPOSObjects;
                            _brand.SendRevenueCenter -= SendRevenueCenter;
                            _brand.SendRevenueCenters -= SendRevenueCenters;
                            _brand.SendRevenueClass -= SendRevenueClass;
                            _brand.SendRevenueClasses -= SendRevenueClasses;
                            _brand.SendSale -= SendSale;
                            _brand.SendSales -= SendSales;
                            _brand.SendSchedule -= SendSchedule;
                            _brand.SendSchedules -= SendSchedules;
                            _brand.SendTable -= SendTable;
                            _brand.SendTables -= SendTables;
                            _brand.SendTax -= SendTax;
                            _brand.SendTaxes -= SendTaxes;
                            _brand.SendTimecard -= SendTimecard;
                            _brand.SendTimecards -= SendTimecards;
                            _brand.SendTransaction -= SendTransaction;
                            _brand.SendDeleteResource -= SendDeleteResource;

                            // Once cleared, every property above falls back to its empty or
                            // "UNKNOWN" value, and the handlers treat the brand as not loaded.
                            _brand = null;
                        }
                        else
                        {
                            // A failed Cleanup reports ErrorMessage on the event and in the log.
                            // The callbacks also stay attached, so the brand can still push data
                            // after a failed stop.
                            ret = POSEventResult.Fail;
                            if (posEvent != null)
                            {
                                posEvent.SetError("BrandResponse [{0}].", result.ErrorMessage);
                            }
                            LogError("BrandResponse [{0}].", result.ErrorMessage);
                        }
                    }
                    else
                    {
                        ret = POSEventResult.Fail;
                        if (posEvent != null)
                        {
                            posEvent.SetError("Brand returned a null response.");
                        }
                        LogError("Brand returned a null response.");
                    }
                }
            }
            catch (Exception e)
            {
                // An exception from Cleanup or from a removal fails the event. Any removals that
                // came before it stay done, and _brand is not cleared.
                ret = POSEventResult.Fail;
                if (posEvent != null)
                {
                    posEvent.SetError("Exception: {0}", e.Message);
                }
                LogException(e);
            }

            return (ret);
        }

        /// <summary>
        /// Picks the brand callback by the order's current status. Unknown and any unlisted status
        /// go to OrderUnknown, so a newly added status will not fail but is handled as unknown.
        /// </summary>
        private int SendOrderToBrand(OrderUpsertEvent orderEvent)
        {
            // Receives the reply of whichever status call the switch below chooses.
            BrandResult response = null;
            int ret = (POSEventResult.Ok);

            if (orderEvent != null)
            {
                // A null order fails the event, while a missing brand only logs and still returns
                // success.
                if (orderEvent.Order != null)
                {
                    if (_brand != null)
                    {
                        // The status selects exactly one brand call. For example, an order in
                        // ReadyForPickup goes only to OrderReadyForPickup, and the brand is not
                        // told the order's previous status.
                        switch (orderEvent.Order.Status)
                        {
                            case OrderStatusType.Anticipated:
                                {
                                    response = _brand.OrderAnticipated(orderEvent.Order);
                                    break;
                                }
                            case OrderStatusType.Cancelled:
                                {
                                    response = _brand.OrderCanceled(orderEvent.Order);
                                    break;
                                }
                            case OrderStatusType.ConfirmationPending:
                                {
                                    response = _brand.OrderConfirmationPending(orderEvent.Order);
                                    break;
                                }
                            case OrderStatusType.Confirmed:
                                {
                                    response = _brand.OrderConfirmed(orderEvent.Order);
                                    break;
                                }
                            case OrderStatusType.Fulfilled:
                                {
                                    response = _brand.OrderFullfilled(orderEvent.Order);
                                    break;
                                }
                            case OrderStatusType.OutForDelivery:
                                {
                                    response = _brand.OrderOutForDelivery(orderEvent.Order);
                                    break;
                                }
                            case OrderStatusType.ReadyForConfirmation:
                                {
                                    response = _brand.OrderReadyForConfirmation(orderEvent.Order);
                                    break;
                                }
                            case OrderStatusType.ReadyForPickup:
                                {
                                    response = _brand.OrderReadyForPickup(orderEvent.Order);
                                    break;
                                }
                            case OrderStatusType.Rejected:
                                {
                                    response = _brand.OrderRejected(orderEvent.Order);
                                    break;
                                }
                            case OrderStatusType.Unknown:
                            default:
                                {
                                    response = _brand.OrderUnknown(orderEvent.Order);
                                    break;
                                }
                        }

                        // Only an explicit error or a null result counts as failure; the content
                        // of a successful result is ignored.
                        if (response != null)
                        {
                            // On error, DetailErrorMessage reaches only the Response, while the
                            // event error and the log carry ErrorMessage alone.
                            if (response.IsError == true)
                            {
                                ret = POSEventResult.Fail;
                                orderEvent.Response.SetError(response.ErrorMessage, response.DetailErrorMessage);
                                orderEvent.SetError("BrandResponse [{0}].", response.ErrorMessage);
                                LogError("BrandResponse [{0}].", response.ErrorMessage);
                            }
                        }
                        else
                        {
                            // A null reply is a failure with an empty detail string on the
                            // Response.
                            ret = POSEventResult.Fail;
                            orderEvent.Response.SetError("Brand returned a null response", "");
                            orderEvent.SetError("Brand returned a null response");
                            LogError("Brand returned a null response.");
                        }
                    }
                    else
                    {
                        // With no brand loaded, the order is not delivered anywhere and ret stays
                        // Ok, unlike the null order case below.
                        LogError("No brand dll is registered.");
                    }
                }
                else
                {
                    // A missing order is reported on both the Response and the event before any
                    // brand call, so the brand never sees an upsert without an order.
                    ret = POSEventResult.Fail;
                    orderEvent.Response.SetError("Order object is null", "");
                    orderEvent.SetError("Order object is null");
                    LogError("Order object is null.");
                }
            }
            else
            {
                // A null event can be reported only in the log, since there is no event to attach
                // an error to.
                ret = POSEventResult.Fail;
                LogError("OrderEvent is null.");
            }

            return (ret);
        }
        private int SendPOSAddItemToBrand(POSAddItemEvent posEvent)
        {
            BrandPOSResult response = null;
            int ret = (POSEventResult.Ok);

            if (posEvent != null)
            {
                if (_brand != null)
                {
                    // posEvent.Add is passed as it is, and the brand returns its reply wrapped in
                    // POSResult.Params.
                    response = _brand.POSAddItem(posEvent.Add);

                    // The brand's Params are cast with 'as'. A result of the wrong type leaves
                    // Response null while the event still reports success.
                    if ((response != null) && (response.POSResult != null) && (response.POSResult.Params != null))
                    {
                        posEvent.Response = response.POSResult.Params as CheckAddItemResponse;
                    }
                    else
                    {
                        // A missing reply, POSResult or Params all produce the same message, so
                        // the log does not say which of the three was null.
                        ret = POSEventResult.Fail;
                        posEvent.SetError("Result is null from brand");
                        LogError("Result is null from brand.");
                    }
                }
                else
                {
                    LogError("No brand dll is registered.");
                }
            }
            else
            {
                ret = POSEventResult.Fail;
                LogError("POSAddItemEvent is null.");
            }

            return (ret);
        }
        private int SendPOSAddPaymentToBrand(POSAddPaymentEvent posEvent)
        {
            BrandPOSResult response = null;
            int ret = (POSEventResult.Ok);

            if (posEvent != null)
            {
                if (_brand != null)
                {
                    // The reply is cast to CheckPaymentResponse by the same 'as' rule as add item:
                    // a reply of another type gives a null Response while ret stays Ok.
                    response = _brand.POSAddPayment(posEvent.Payment);

                    if ((response != null) && (response.POSResult != null) && (response.POSResult.Params != null))
                    {
                        posEvent.Response = response.POSResult.Params as CheckPaymentResponse;
                    }
                    else
                    {
                        ret = POSEventResult.Fail;
                        posEvent.SetError("Result is null from brand");
                        LogError("Result is null from brand.");
                    }
                }
                else
                {
                    LogError("No brand dll is registered.");
                }
            }
            else
            {
                ret = POSEventResult.Fail;
                LogError("POSAddPaymentEvent is null.");
            }

            return (ret);
        }
        private int SendPOSLoginToBrand(POSLoginEvent posEvent)
        {
            BrandPOSResult response = null;
            int ret = (POSEventResult.Ok);

            if (posEvent != null)
            {
                if (_brand != null)
                {
                    // Login, passthrough and query handlers fail when no brand is loaded, while
                    // add item, add payment, reorder and start check only log and succeed.
                    response = _brand.POSLogin(posEvent.Authenticate);

                    if ((response != null) && (response.POSResult != null) && (response.POSResult.Params != null))
                    {
                        // A reply of a type other than AuthenticateResponse leaves Response null
                        // while ret stays Ok, as with the other casts.
                        posEvent.Response = response.POSResult.Params as AuthenticateResponse;
                    }
                    else
                    {
                        ret = POSEventResult.Fail;
                        posEvent.SetError("Result is null from brand");
                        LogError("Result is null from brand.");
                    }
                }
                else
                {
                    // A missing brand also sets the event error, so the caller can see why the
                    // login failed.
                    ret = POSEventResult.Fail;
                    posEvent.SetError("No brand dll is registered.");
                    LogError("No brand dll is registered.");
                }
            }
            else
            {
                ret = POSEventResult.Fail;
                LogError("POSLoginEvent is null.");
            }

            return (ret);
        }
        private int SendPOSPassthroughToBrand(POSPassthroughEvent posEvent)
        {
            BrandPOSResult response = null;
            int ret = (POSEventResult.Ok);

            if (posEvent != null)
            {
                if (_brand != null)
                {
                    // Action and Params are passed through untyped, and the brand's reply is
                    // stored in Response.Result without any cast.
                    response = _brand.POSPassthrough(posEvent.Action, posEvent.Params);

                    // A result whose Params are null and which is not flagged as an error succeeds
                    // with no response set.
                    if ((response != null) && (response.POSResult != null))
                    {
                        // Params take precedence over the error flag. A result that has Params and
                        // is also flagged as an error is still treated as success.
                        if (response.POSResult.Params != null)
                        {
                            posEvent.Response.Result = response.POSResult.Params;
                        }
                        else if (response.POSResult.IsError == true)
                        {
                            // Only ErrorMessage is reported, on the event and in the log. The
                            // Response is left without an error of its own.
                            ret = POSEventResult.Fail;
                            posEvent.SetError(response.POSResult.ErrorMessage);
                            LogError(response.POSResult.ErrorMessage);
                        }
                    }
                    else
                    {
                        ret = POSEventResult.Fail;
                        posEvent.SetError("Result is null from brand");
                        LogError("Result is null from brand.");
                    }
                }
                else
                {
                    ret = POSEventResult.Fail;
                    posEvent.SetError("No brand dll is registered.");
                    LogError("No brand dll is registered.");
                }
            }
            else
            {
                ret = POSEventResult.Fail;
                LogError("POSQueryCheckEvent is null.");
            }

            return (ret);
        }
        private int SendPOSQueryCheckToBrand(POSQueryCheckEvent posEvent)
        {
            BrandPOSResult response = null;
            int ret = (POSEventResult.Ok);

            if (posEvent != null)
            {
                if (_brand != null)
                {
                    // posEvent.Query is passed to the brand, and the reply is cast to
                    // CheckQueryResponse by the same 'as' rule as the other POS senders.
                    response = _brand.POSQueryCheck(posEvent.Query);

                    if ((response != null) && (response.POSResult != null) && (response.POSResult.Params != null))
                    {
                        posEvent.Response = response.POSResult.Params as CheckQueryResponse;
                    }
                    else
                    {
                        ret = POSEventResult.Fail;
                        posEvent.SetError("Result is null from brand");
                        LogError("Result is null from brand.");
                    }
                }
                else
                {
                    // Query handlers fail and set the event error when no brand is loaded, so an
                    // empty query result is never reported as success.
                    ret = POSEventResult.Fail;
                    posEvent.SetError("No brand dll is registered.");
                    LogError("No brand dll is registered.");
                }
            }
            else
            {
                ret = POSEventResult.Fail;
                LogError("POSQueryCheckEvent is null.");
            }

            return (ret);
        }
        private int SendPOSQueryPaymentToBrand(POSQueryPaymentEvent posEvent)
        {
            BrandPOSResult response = null;
            int ret = (POSEventResult.Ok);

            if (posEvent != null)
            {
                if (_brand != null)
                {
                    // posEvent.Query is passed to the brand, and the reply is cast to
                    // CheckQueryPaymentResponse, giving a null Response if the type differs.
                    response = _brand.POSQueryPayment(posEvent.Query);

                    if ((response != null) && (response.POSResult != null) && (response.POSResult.Params != null))
                    {
                        posEvent.Response = response.POSResult.Params as CheckQueryPaymentResponse;
                    }
                    else
                    {
                        ret = POSEventResult.Fail;
                        posEvent.SetError("Result is null from brand");
                        LogError("Result is null from brand.");
                    }
                }
                else
                {
                    ret = POSEventResult.Fail;
                    posEvent.SetError("No brand dll is registered.");
                    LogError("No brand dll is registered.");
                }
            }
            else
            {
                ret = POSEventResult.Fail;
                LogError("POSQueryPaymentEvent is null.");
            }

            return (ret);
        }
        private int SendPOSQuerySaleToBrand(POSQuerySaleEvent posEvent)
        {
            int ret = (POSEventResult.Ok);
            if (posEvent != null)
            {
                if (_brand != null)
                {
                    BrandPOSResult response = _brand.POSQuerySale(posEvent.Query);

                    // The null-conditional chain checks the same three levels as the explicit
                    // tests in the other Send methods: the reply, its POSResult and its Params.
                    if (response?.POSResult?.Params != null)
                    {
                        // A reply of a type other than SaleQueryResponse gives a null Response
                        // while ret stays Ok.
                        posEvent.Response = response.POSResult.Params as SaleQueryResponse;
                    }
                    else
                    {
                        ret = POSEventResult.Fail;
                        posEvent.SetError("Result is null from brand");
                        LogError("Result is null from brand.");
                    }
                }
                else
                {
                    ret = POSEventResult.Fail;
                    posEvent.SetError("No brand dll is registered.");
                    LogError("No brand dll is registered.");
                }
            }
            else
            {
                ret = POSEventResult.Fail;
                LogError("POSQueryCheckEvent is null.");
            }

            return (ret);
        }
        private int SendPOSReorderItemToBrand(POSReorderItemEvent posEvent)
        {
            BrandPOSResult response = null;
            int ret = (POSEventResult.Ok);

            if (posEvent != null)
            {
                if (_brand != null)
                {
                    // posEvent.Reorder is passed to the brand, and the reply is cast to
                    // CheckReorderItemResponse by the same 'as' rule.
                    response = _brand.POSReorderItem(posEvent.Reorder);

                    if ((response != null) && (response.POSResult != null) && (response.POSResult.Params != null))
                    {
                        posEvent.Response = response.POSResult.Params as CheckReorderItemResponse;
                    }
                    else
                    {
                        ret = POSEventResult.Fail;
                        posEvent.SetError("Result is null from brand");
                        LogError("Result is null from brand.");
                    }
                }
                else
                {
                    LogError("No brand dll is registered.");
                }
            }
            else
            {
                ret = POSEventResult.Fail;
                LogError("POSReorderItemEvent is null.");
            }

            return (ret);
        }
        private int SendPOSResyncToBrand(POSResyncEvent posEvent)
        {
            int ret = (POSEventResult.Ok);

            if (posEvent != null)
            {
                // The brand is checked here on the event thread. The worker copies _brand again
                // when it runs, so a brand cleared in between is skipped there.
                if (_brand != null)
                {
                    // Only one resync runs at a time. A new worker starts when none has been
                    // created or when the previous one finishes within 100 ms; otherwise the
                    // request fails at once. A failed Join leaves the running worker untouched.
                    if ((_resyncWorker == null) || (_resyncWorker.Join(100) == true))
                    {
                        // The resync runs on its own thread so this handler returns right away.
                        // The event reports success as soon as the thread starts, not when the
                        // brand finishes resyncing.
                        _resyncWorker = new Thread(SendPOSResyncToBrandProc);
                        // As a background thread, the resync does not keep the process alive at
                        // shutdown.
                        _resyncWorker.IsBackground = true;
                        // The event's parameters are handed to the thread, which casts them to
                        // Sync. Anything else arrives at the brand as null.
                        _resyncWorker.Start(posEvent.Parameters);
                    }
                    else
                    {
                        // A busy worker makes the event fail, with the error both logged and set
                        // on the event. The new parameters are discarded, not queued for later.
                        ret = POSEventResult.Fail;
                        LogError("A resync is still going on");
                        posEvent.SetError("A resync is still going on");
                    }
                }
                else
                {
                    // With no brand loaded, no thread is created and the event returns Ok.
                    LogError("No brand dll is registered.");
                }
            }
            else
            {
                ret = POSEventResult.Fail;
                LogError("POSResyncEvent is null.");
            }

            return (ret);
        }
        /// <summary>
        /// This is the thread body for a resync. It holds no result, and the brand's return value
        /// is not reported back to the event. A brand that throws is logged here, and a brand that
        /// StopApp cleared in the meantime gets no call.
        /// </summary>
        private void SendPOSResyncToBrandProc(object parmeters)
        {
            // The 'as' cast yields null rather than throwing when the parameters are not a Sync.
            Sync parms = parmeters as Sync;
            // _brand is copied once into a local, so that a StopApp on another thread between the
            // null check and the call cannot leave the call made on null.
            IBrandPlugin brand = _brand;

            try
            {
                if (brand != null)
                {
                    // POSResync blocks this worker until the brand finishes, and the Join in
                    // SendPOSResyncToBrand waits on exactly this call.
                    brand.POSResync(parms);
                }
            }
            catch (Exception e)
            {
                // Without this catch, an exception from the brand would escape the thread body and
                // end the process, because nothing above a thread's start method catches it.
                LogException(e);
            }
        }
        private int SendPOSStartCheckToBrand(POSStartCheckEvent posEvent)
        {
            BrandPOSResult response = null;
            int ret = (POSEventResult.Ok);

            if (posEvent != null)
            {
                if (_brand != null)
                {
                    // posEvent.Start is passed to the brand, and the reply is cast to
                    // CheckStartResponse, giving a null Response if the type differs.
                    response = _brand.POSStartCheck(posEvent.Start);

                    if ((response != null) && (response.POSResult != null) && (response.POSResult.Params != null))
                    {
                        posEvent.Response = response.POSResult.Params as CheckStartResponse;
                    }
                    else
                    {
                        ret = POSEventResult.Fail;
                        posEvent.SetError("Result is null from brand");
                        LogError("Result is null from brand.");
                    }
                }
                else
                {
                    LogError("No brand dll is registered.");
                }
            }
            else
            {
                ret = POSEventResult.Fail;
                LogError("POSStartCheckEvent is null.");
            }

            return (ret);
        }

        /// <summary>
        /// Sends a single object from the brand to the main system as one transaction using the
        /// bulk send count. A null object is returned as an error result, not thrown.
        /// </summary>
        private BrandResult SendCashTransaction(string action, CashTransaction cashTransaction)
        {
            // A new result is created so the null-object and exception paths have something to
            // mark. On the normal path it is replaced by the builder's result.
            BrandResult ret = new BrandResult();

            try
            {
                LogDebug("Send CashTransaction from brand.");
                if (cashTransaction != null)
                {
                    // The static SendTransaction receives the brand, the host's BulkSendCount and
                    // the EventManager, the same three values the batch senders pass to the
                    // TransactionBuilder constructor.
                    ret = TransactionBuilder.SendTransaction(_brand, this.EventManager.BulkSendCount, this.EventManager, action, cashTransaction);
                }
                else
                {
                    ret.SetError("CashTransaction is null.");
                    LogError("CashTransaction is null.");
                }
            }
            catch (Exception e)
            {
                // Exceptions are returned to the brand inside the result instead of being thrown
                // into the brand's own calling code.
                ret.SetError(string.Format("Exception: [{0}]", e.Message));
                LogException(e);
            }

            return (ret);
        }
        /// <summary>
        /// Batches the list through one builder. CheckSend may flush a full batch; a false result
        /// stops adding, and whatever is already queued is still sent by the final SendTransaction.
        /// An empty list is reported as an error just like null.
        /// </summary>
        private BrandResult SendCashTransactions(string action, List<CashTransaction> cashTransactions)
        {
            BrandResult ret = new BrandResult();

            try
            {
                LogDebug("Send CashTransaction from brand.");

                if (cashTransactions != null && cashTransactions.Count > 0)
                {
                    // A new builder for each call means objects from separate brand calls are
                    // never batched together.
                    var builder = new TransactionBuilder(_brand, this.EventManager.BulkSendCount, this.EventManager);
                    // Batches are sent as transactions rather than as single items.
                    builder.UseTransaction = true;
                    foreach (CashTransaction cashTransaction in cashTransactions)
                    {
                        builder.AddObject(action, cashTransaction);
                        // CheckSend receives ret by reference, so the sends made in the middle of
                        // the loop and the final send all report into the same result object that
                        // the brand receives.
                        if (!builder.CheckSend(ref ret))
                            break;
                    }

                    // This final send flushes the last partial batch. For example, 250 objects
                    // with a bulk count of 100 would leave 50 queued for this call.
                    builder.SendTransaction(ref ret);
                }
                else
                {
                    ret.SetError("CashTransaction is null.");
                    LogError("CashTransaction is null.");
                }
            }
            catch (Exception e)
            {
                ret.SetError("Exception: [{0}]", e.Message);
                LogException(e);
            }

            return (ret);
        }
        /// <summary>
        /// A single-object sender with the same pattern as SendCashTransaction: a null object
        /// becomes an error result, otherwise one static SendTransaction call is made.
        /// </summary>
        private BrandResult SendDepartment(string action, Department department)
        {
            BrandResult ret = new BrandResult();

            try
            {
                LogDebug("Send Department from brand.");

                if (department != null)
                {
                    ret = TransactionBuilder.SendTransaction(_brand, this.EventManager.BulkSendCount, this.EventManager, action, department);
                }
                else
                {
                    ret.SetError("Department is null.");
                    LogError("Department is null.");
                }
            }
            catch (Exception e)
            {
                ret.SetError(string.Format("Exception: [{0}]", e.Message));
                LogException(e);
            }

            return (ret);
        }
        /// <summary>
        /// A batch sender with the same loop as SendCashTransactions. Individual list elements are
        /// not null-checked before AddObject.
        /// </summary>
        private BrandResult SendDepartments(string action, List<Department> departments)
        {
            BrandResult ret = new BrandResult();

            try
            {
                LogDebug("Send Department from brand.");

                if (departments != null && departments.Count > 0)
                {
                    var builder = new TransactionBuilder(_brand, this.EventManager.BulkSendCount, this.EventManager);
                    builder.UseTransaction = true;
                    foreach (Department department in departments)
                    {
                        builder.AddObject(action, department);
                        if (!builder.CheckSend(ref ret))
                            break;
                    }

                    builder.SendTransaction(ref ret);
                }
                else
                {
                    ret.SetError("Department is null.");
                    LogError("Department is null.");
                }
            }
            catch (Exception e)
            {
                ret.SetError(string.Format("Exception: [{0}]", e.Message));
                LogException(e);
            }

            return (ret);
        }
        /// <summary>
        /// A single-object sender for discounts. A null discount becomes an error result rather
        /// than an exception.
        /// </summary>
        private BrandResult SendDiscount(string action, Discount discount)
        {
            BrandResult ret = new BrandResult();

            try
            {
                LogDebug("Send Discount from brand.");

                if (discount != null)
                {
                    ret = TransactionBuilder.SendTransaction(_brand, this.EventManager.BulkSendCount, this.EventManager, action, discount);
                }
                else
                {
                    ret.SetError("Discount is null.");
                    LogError("Discount is null.");
                }
            }
            catch (Exception e)
            {
                ret.SetError(string.Format("Exception: [{0}]", e.Message));
                LogException(e);
            }

            return (ret);
        }
        /// <summary>
        /// A batch sender for discounts with the same flush-then-final-send loop. Elements are not
        /// null-checked.
        /// </summary>
        private BrandResult SendDiscounts(string action, List<Discount> discounts)
        {
            BrandResult ret = new BrandResult();

            try
            {
                LogDebug("Send Discount from brand.");

                if (discounts != null && discounts.Count > 0)
                {
                    var builder = new TransactionBuilder(_brand, this.EventManager.BulkSendCount, this.EventManager);
                    builder.UseTransaction = true;
                    foreach (Discount discount in discounts)
                    {
                        builder.AddObject(action, discount);
                        if (!builder.CheckSend(ref ret))
                            break;
                    }

                    builder.SendTransaction(ref ret);
                }
                else
                {
                    ret.SetError("Discount is null.");
                    LogError("Discount is null.");
                }
            }
            catch (Exception e)
            {
                ret.SetError("Exception: [{0}]", e.Message);
                LogException(e);
            }

            return (ret);
        }
        /// <summary>
        /// A single-object sender for employees, with the same null and exception handling as the
        /// other single senders.
        /// </summary>
        private BrandResult SendEmployee(string action, Employee employee)
        {
            BrandResult ret = new BrandResult();

            try
            {
                LogDebug("Send Employee from brand.");

                if (employee != null)
                {
                    ret = TransactionBuilder.SendTransaction(_brand, this.EventManager.BulkSendCount, this.EventManager, action, employee);
                }
                else
                {
                    ret.SetError("Employee is null.");
                    LogError("Employee is null.");
                }
            }
            catch (Exception e)
            {
                ret.SetError(string.Format("Exception: [{0}]", e.Message));
                LogException(e);
            }

            return (ret);
        }
        /// <summary>
        /// A batch sender for employees. An empty list returns an error result to the brand.
        /// </summary>
        private BrandResult SendEmployees(string action, List<Employee> employees)
        {
            BrandResult ret = new BrandResult();

            try
            {
                LogDebug("Send Employee from brand.");

                if (employees != null && employees.Count > 0)
                {
                    var builder = new TransactionBuilder(_brand, this.EventManager.BulkSendCount, this.EventManager);
                    builder.UseTransaction = true;
                    foreach (Employee employee in employees)
                    {
                        builder.AddObject(action, employee);
                        if (!builder.CheckSend(ref ret))
                            break;
                    }

                    builder.SendTransaction(ref ret);
                }
                else
                {
                    ret.SetError("Employee is null.");
                    LogError("Employee is null.");
                }
            }
            catch (Exception e)
            {
                ret.SetError(string.Format("Exception: [{0}]", e.Message));
                LogException(e);
            }

            return (ret);
        }
        /// <summary>
        /// A single-object sender for items. The action string is passed to the builder unchanged.
        /// </summary>
        private BrandResult SendItem(string action, Item item)
        {
            BrandResult ret = new BrandResult();

            try
            {
                LogDebug("Send Item from brand.");

                if (item != null)
                {
                    ret = TransactionBuilder.SendTransaction(_brand, this.EventManager.BulkSendCount, this.EventManager, action, item);
                }
                else
                {
                    ret.SetError("Item is null.");
                    LogError("Item is null.");
                }
            }
            catch (Exception e)
            {
                ret.SetError(string.Format("Exception: [{0}]", e.Message));
                LogException(e);
            }

            return (ret);
        }
        /// <summary>
        /// A batch sender for items. The same action applies to every element of the list.
        /// </summary>
        private BrandResult SendItems(string action, List<Item> items)
        {
            BrandResult ret = new BrandResult();

            try
            {
                LogDebug("Send Item from brand.");

                if (items != null && items.Count > 0)
                {
                    var builder = new TransactionBuilder(_brand, this.EventManager.BulkSendCount, this.EventManager);
                    builder.UseTransaction = true;
                    foreach (Item item in items)
                    {
                        builder.AddObject(action, item);
                        if (!builder.CheckSend(ref ret))
                            break;
                    }

                    builder.SendTransaction(ref ret);
                }
                else
                {
                    ret.SetError("Item is null.");
                    LogError("Item is null.");
                }
            }
            catch (Exception e)
            {
                ret.SetError(string.Format("Exception: [{0}]", e.Message));
                LogException(e);
            }

            return (ret);
        }
        /// <summary>
        /// A single-object sender for media types, with the same null and exception handling.
        /// </summary>
        private BrandResult SendMediaType(string action, MediaType mediaType)
        {
            BrandResult ret = new BrandResult();

            try
            {
                LogDebug("Send MediaType from brand.");

                if (mediaType != null)
                {
                    ret = TransactionBuilder.SendTransaction(_brand, this.EventManager.BulkSendCount, this.EventManager, action, mediaType);
                }
                else
                {
                    ret.SetError("MediaType is null.");
                    LogError("MediaType is null.");
                }
            }
            catch (Exception e)
            {
                ret.SetError(string.Format("Exception: [{0}]", e.Message));
                LogException(e);
            }

            return (ret);
        }
        /// <summary>
        /// A batch sender for media types with the same flush-then-final-send loop.
        /// </summary>
        private BrandResult SendMediaTypes(string action, List<MediaType> mediaTypes)
        {
            BrandResult ret = new BrandResult();

            try
            {
                LogDebug("Send MediaType from brand.");

                if (mediaTypes != null && mediaTypes.Count > 0)
                {
                    var builder = new TransactionBuilder(_brand, this.EventManager.BulkSendCount, this.EventManager);
                    builder.UseTransaction = true;
                    foreach (MediaType mediaType in mediaTypes)
                    {
                        builder.AddObject(action, mediaType);
                        if (!builder.CheckSend(ref ret))
                            break;
                    }

                    builder.SendTransaction(ref ret);
                }
                else
                {
                    ret.SetError("MediaType is null.");
                    LogError("MediaType is null.");
                }
            }
            catch (Exception e)
            {
                ret.SetError("Exception: [{0}]", e.Message);
                LogException(e);
            }

            return (ret);
        }
        /// <summary>
        /// Forwards an order status change from the brand as an event and hands back the response
        /// that listeners placed on it. A failed send, or a send with no response, becomes an error
        /// result.
        /// </summary>
        private BrandResult SendOrderStatusChange(OrderStatusChangeRequest change)
        {
            OrderStatusChangeEvent statusEvent = null;
            var ret = new BrandResult();

            try
            {
                LogDebug("Send Order Change Status from brand.");

                if (change != null)
                {
                    // The event is marked with true and stamped with the brand's Id, Name,
                    // POSVersion and Version, read directly from _brand, so this callback assumes
                    // a brand is loaded.
                    statusEvent = new OrderStatusChangeEvent(change, true, _brand.Id, _brand.Name, _brand.POSVersion, _brand.Version);
                    // The Response is read right after SendEvent returns, so only a listener that
                    // sets it during the send is seen here.
                    if (EventManager.SendEvent(statusEvent) == true)
                    {
                        if (statusEvent.Response != null)
                        {
                            // The listener's own BrandResult object is returned, replacing the new
                            // one created above.
                            ret = statusEvent.Response;
                        }
                        else
                        {
                            ret.SetError("Response is null from the change.");
                            LogError("Response is null from the change.");
                        }
                    }
                    else
                    {
                        // A false return from SendEvent is reported to the brand as an error
                        // result, not thrown.
                        ret.SetError("Failed to send change.");
                        LogError("Failed to send change.");
                    }
                }
                else
                {
                    ret.SetError("Order Change Status is null.");
                    LogError("Order Change Status is null.");
                }
            }
            catch (Exception e)
            {
                ret.SetError(string.Format("Exception: [{0}]", e.Message));
                LogException(e);
            }

            return (ret);
        }
        /// <summary>
        /// A single-object sender for revenue centers, with the same null and exception handling.
        /// </summary>
        private BrandResult SendRevenueCenter(string action, RevenueCenter revenueCenter)
        {
            BrandResult ret = new BrandResult();

            try
            {
                LogDebug("Send RevenueCenter from brand.");

                if (revenueCenter != null)
                {
                    ret = TransactionBuilder.SendTransaction(_brand, this.EventManager.BulkSendCount, this.EventManager, action, revenueCenter);
                }
                else
                {
                    ret.SetError("RevenueCenter is null.");
                    LogError("RevenueCenter is null.");
                }
            }
            catch (Exception e)
            {
                ret.SetError(string.Format("Exception: [{0}]", e.Message));
                LogException(e);
            }

            return (ret);
        }
        /// <summary>
        /// A batch sender for revenue centers. The same action applies to every element.
        /// </summary>
        private BrandResult SendRevenueCenters(string action, List<RevenueCenter> revenueCenters)
        {
            BrandResult ret = new BrandResult();

            try
            {
                LogDebug("Send RevenueCenter from brand.");

                if (revenueCenters != null && revenueCenters.Count > 0)
                {
                    var builder = new TransactionBuilder(_brand, this.EventManager.BulkSendCount, this.EventManager);
                    builder.UseTransaction = true;
                    foreach (RevenueCenter revenueCenter in revenueCenters)
                    {
                        builder.AddObject(action, revenueCenter);
                        if (!builder.CheckSend(ref ret))
                            break;
                    }

                    builder.SendTransaction(ref ret);
                }
                else
                {
                    ret.SetError("RevenueCenter is null.");
                    LogError("RevenueCenter is null.");
                }
            }
            catch (Exception e)
            {
                ret.SetError(string.Format("Exception: [{0}]", e.Message));
                LogException(e);
            }

            return (ret);
        }
        /// <summary>
        /// A single-object sender for revenue classes, with the same null and exception handling.
        /// </summary>
        private BrandResult SendRevenueClass(string action, RevenueClass revenueClass)
        {
            BrandResult ret = new BrandResult();

            try
            {
                LogDebug("Send RevenueClass from brand.");

                if (revenueClass != null)
                {
                    ret = TransactionBuilder.SendTransaction(_brand, this.EventManager.BulkSendCount, this.EventManager, action, revenueClass);
                }
                else
                {
                    ret.SetError("RevenueClass is null.");
                    LogError("RevenueClass is null.");
                }
            }
            catch (Exception e)
            {
                ret.SetError(string.Format("Exception: [{0}]", e.Message));
                LogException(e);
            }

            return (ret);
        }
        /// <summary>
        /// A batch sender for revenue classes with the same flush-then-final-send loop.
        /// </summary>
        private BrandResult SendRevenueClasses(string action, List<RevenueClass> revenueClasses)
        {
            BrandResult ret = new BrandResult();

            try
            {
                LogDebug("Send RevenueClass from brand.");

                if (revenueClasses != null && revenueClasses.Count > 0)
                {
                    var builder = new TransactionBuilder(_brand, this.EventManager.BulkSendCount, this.EventManager);
                    builder.UseTransaction = true;
                    foreach (RevenueClass revenueClass in revenueClasses)
                    {
                        builder.AddObject(action, revenueClass);
                        if (!builder.CheckSend(ref ret))
                            break;
                    }

                    builder.SendTransaction(ref ret);
                }
                else
                {
                    ret.SetError("RevenueClass is null.");
                    LogError("RevenueClass is null.");
                }
            }
            catch (Exception e)
            {
                ret.SetError("Exception: [{0}]", e.Message);
                LogException(e);
            }

            return (ret);
        }
        /// <summary>
        /// A single-object sender for sales. A null sale becomes an error result.
        /// </summary>
        private BrandResult SendSale(string action, Sale sale)
        {
            BrandResult ret = new BrandResult();

            try
            {
                LogDebug("Send Sale from brand.");

                if (sale != null)
                {
                    ret = TransactionBuilder.SendTransaction(_brand, this.EventManager.BulkSendCount, this.EventManager, action, sale);
                }
                else
                {
                    ret.SetError("Sale is null.");
                    LogError("Sale is null.");
                }
            }
            catch (Exception e)
            {
                ret.SetError(string.Format("Exception: [{0}]", e.Message));
                LogException(e);
            }

            return (ret);
        }
        /// <summary>
        /// A batch sender for sales. An empty list returns an error result to the brand.
        /// </summary>
        private BrandResult SendSales(string action, List<Sale> sales)
        {
            BrandResult ret = new BrandResult();

            try
            {
                LogDebug("Send Sale from brand.");

                if (sales != null && sales.Count > 0)
                {
                    var builder = new TransactionBuilder(_brand, this.EventManager.BulkSendCount, this.EventManager);
                    builder.UseTransaction = true;
                    foreach (Sale sale in sales)
                    {
                        builder.AddObject(action, sale);
                        if (!builder.CheckSend(ref ret))
                            break;
                    }

                    builder.SendTransaction(ref ret);
                }
                else
                {
                    ret.SetError("Sale is null.");
                    LogError("Sale is null.");
                }
            }
            catch (Exception e)
            {
                ret.SetError(string.Format("Exception: [{0}]", e.Message));
                LogException(e);
            }

            return (ret);
        }
        /// <summary>
        /// A single-object sender for schedules, with the same null and exception handling.
        /// </summary>
        private BrandResult SendSchedule(string action, Schedule schedule)
        {
            BrandResult ret = new BrandResult();

            try
            {
                LogDebug("Send Schedule from brand.");

                if (schedule != null)
                {
                    ret = TransactionBuilder.SendTransaction(_brand, this.EventManager.BulkSendCount, this.EventManager, action, schedule);
                }
                else
                {
                    ret.SetError("Schedule is null.");
                    LogError("Schedule is null.");
                }
            }
            catch (Exception e)
            {
                ret.SetError(string.Format("Exception: [{0}]", e.Message));
                LogException(e);
            }

            return (ret);
        }
        /// <summary>
        /// A batch sender for schedules with the same flush-then-final-send loop.
        /// </summary>
        private BrandResult SendSchedules(string action, List<Schedule> schedules)
        {
            BrandResult ret = new BrandResult();

            try
            {
                LogDebug("Send Schedule from brand.");

                if (schedules != null && schedules.Count > 0)
                {
                    var builder = new TransactionBuilder(_brand, this.EventManager.BulkSendCount, this.EventManager);
                    builder.UseTransaction = true;
                    foreach (Schedule schedule in schedules)
                    {
                        builder.AddObject(action, schedule);
                        if (!builder.CheckSend(ref ret))
                            break;
                    }

                    builder.SendTransaction(ref ret);
                }
                else
                {
                    ret.SetError("Schedule is null.");
                    LogError("Schedule is null.");
                }
            }
            catch (Exception e)
            {
                ret.SetError(string.Format("Exception: [{0}]", e.Message));
                LogException(e);
            }

            return (ret);
        }
        /// <summary>
        /// A single-object sender for tables, with the same null and exception handling.
        /// </summary>
        private BrandResult SendTable(string action, Table table)
        {
            BrandResult ret = new BrandResult();

            try
            {
                LogDebug("Send Table from brand.");

                if (table != null)
                {
                    ret = TransactionBuilder.SendTransaction(_brand, this.EventManager.BulkSendCount, this.EventManager, action, table);
                }
                else
                {
                    ret.SetError("Table is null.");
                    LogError("Table is null.");
                }
            }
            catch (Exception e)
            {
                ret.SetError(string.Format("Exception: [{0}]", e.Message));
                LogException(e);
            }

            return (ret);
        }
        /// <summary>
        /// A batch sender for tables. Elements are not null-checked before AddObject.
        /// </summary>
        private BrandResult SendTables(string action, List<Table> tables)
        {
            BrandResult ret = new BrandResult();

            try
            {
                LogDebug("Send Table from brand.");

                if (tables != null && tables.Count > 0)
                {
                    var builder = new TransactionBuilder(_brand, this.EventManager.BulkSendCount, this.EventManager);
                    builder.UseTransaction = true;
                    foreach (Table table in tables)
                    {
                        builder.AddObject(action, table);
                        if (!builder.CheckSend(ref ret))
                            break;
                    }

                    builder.SendTransaction(ref ret);
                }
                else
                {
                    ret.SetError("Table is null.");
                    LogError("Table is null.");
                }
            }
            catch (Exception e)
            {
                ret.SetError(string.Format("Exception: [{0}]", e.Message));
                LogException(e);
            }

            return (ret);
        }
        /// <summary>
        /// A single-object sender for taxes, with the same null and exception handling.
        /// </summary>
        private BrandResult SendTax(string action, Tax tax)
        {
            BrandResult ret = new BrandResult();

            try
            {
                LogDebug("Send Tax from brand.");

                if (tax != null)
                {
                    ret = TransactionBuilder.SendTransaction(_brand, this.EventManager.BulkSendCount, this.EventManager, action, tax);
                }
                else
                {
                    ret.SetError("Tax is null.");
                    LogError("Tax is null.");
                }
            }
            catch (Exception e)
            {
                ret.SetError(string.Format("Exception: [{0}]", e.Message));
                LogException(e);
            }

            return (ret);
        }
        /// <summary>
        /// A batch sender for taxes with the same flush-then-final-send loop.
        /// </summary>
        private BrandResult SendTaxes(string action, List<Tax> taxes)
        {
            BrandResult ret = new BrandResult();

            try
            {
                LogDebug("Send Tax from brand.");

                if (taxes != null && taxes.Count > 0)
                {
                    var builder = new TransactionBuilder(_brand, this.EventManager.BulkSendCount, this.EventManager);
                    builder.UseTransaction = true;
                    foreach (Tax tax in taxes)
                    {
                        builder.AddObject(action, tax);
                        if (!builder.CheckSend(ref ret))
                            break;
                    }

                    builder.SendTransaction(ref ret);
                }
                else
                {
                    ret.SetError("Tax is null.");
                    LogError("Tax is null.");
                }
            }
            catch (Exception e)
            {
                ret.SetError(string.Format("Exception: [{0}]", e.Message));
                LogException(e);
            }

            return (ret);
        }
        /// <summary>
        /// A single-object sender for timecards, with the same null and exception handling.
        /// </summary>
        private BrandResult SendTimecard(string action, Timecard timecard)
        {
            BrandResult ret = new BrandResult();

            try
            {
                LogDebug("Send Timecard from brand.");

                if (timecard != null)
                {
                    ret = TransactionBuilder.SendTransaction(_brand, this.EventManager.BulkSendCount, this.EventManager, action, timecard);
                }
                else
                {
                    ret.SetError("Timecard is null.");
                    LogError("Timecard is null.");
                }
            }
            catch (Exception e)
            {
                ret.SetError(string.Format("Exception: [{0}]", e.Message));
                LogException(e);
            }

            return (ret);
        }
        /// <summary>
        /// A batch sender for timecards. The same action applies to every element.
        /// </summary>
        private BrandResult SendTimecards(string action, List<Timecard> timecards)
        {
            BrandResult ret = new BrandResult();

            try
            {
                LogDebug("Send Timecard from brand.");

                if (timecards != null && timecards.Count > 0)
                {
                    var builder = new TransactionBuilder(_brand, this.EventManager.BulkSendCount, this.EventManager);
                    builder.UseTransaction = true;
                    foreach (Timecard timecard in timecards)
                    {
                        builder.AddObject(action, timecard);
                        if (!builder.CheckSend(ref ret))
                            break;
                    }

                    builder.SendTransaction(ref ret);
                }
                else
                {
                    ret.SetError("Timecard is null.");
                    LogError("Timecard is null.");
                }
            }
            catch (Exception e)
            {
                ret.SetError(string.Format("Exception: [{0}]", e.Message));
                LogException(e);
            }

            return (ret);
        }
        /// <summary>
        /// A single object is wrapped in a one-element list so it takes the same batched path as a
        /// list.
        /// </summary>
        private BrandResult SendPOSObject(string action, DataModel dataModel, string objectType)
        {
            // A null dataModel becomes a one-element list holding null, so it passes the empty
            // check in SendPOSObjects and reaches the builder.
            return (SendPOSObjects(action, new List<DataModel>() { dataModel }, objectType));
        }
        /// <summary>
        /// Generic form of the typed batch senders, with objectType used only in log and error
        /// text.
        /// </summary>
        private BrandResult SendPOSObjects(string action, List<DataModel> dataModels, string objectType)
        {
            BrandResult ret = new BrandResult();

            try
            {
                LogDebug("Send " + objectType + " from brand.");

                if (dataModels != null && dataModels.Count > 0)
                {
                    var builder = new TransactionBuilder(_brand, this.EventManager.BulkSendCount, this.EventManager);
                    builder.UseTransaction = true;
                    foreach (var dataModel in dataModels)
                    {
                        // Elements of the base DataModel type are handed to the same AddObject
                        // that the typed senders use.
                        builder.AddObject(action, dataModel);
                        if (!builder.CheckSend(ref ret))
                            break;
                    }

                    builder.SendTransaction(ref ret);
                }
                else
                {
                    ret.SetError(objectType + " is null.");
                    LogError(objectType + " is null.");
                }
            }
            catch (Exception e)
            {
                ret.SetError(string.Format("Exception: [{0}]", e.Message));
                LogException(e);
            }

            return (ret);
        }
        private BrandResult SendTransaction(QueueTransaction transaction)
        {
            // A whole QueueTransaction built by the brand is forwarded with no null check and no
            // try block, so any exception from the builder propagates back into the brand.
            return (TransactionBuilder.SendTransaction(_brand, this.EventManager.BulkSendCount, this.EventManager, transaction));
        }
        /// <summary>
        /// Asks the main system to delete every record of the given resource type within the date
        /// range, as one queued transaction.
        /// </summary>
        private BrandResult SendDeleteResource(Type resource, DateRange dateRange)
        {
            BrandResult ret = new BrandResult();
            // This runs outside the try, so a null resource throws to the brand instead of
            // becoming an error result.
            LogDebug("Send Delete Resource " + resource.Name + " by DateRange from brand.");

            try
            {
                    // The date range is wrapped in RangeDeleteParameters and added to a new
                    // transaction as a single delete item for the resource type.
                    var param = new Objects.RangeDeleteParameters() { Range = dateRange };
                    QueueTransaction transaction = new QueueTransaction();
                    transaction.AddDeleteResourceItem(resource, param);
                    // The one-item transaction goes through the same static SendTransaction as the
                    // other single senders.
                    ret = TransactionBuilder.SendTransaction(_brand, this.EventManager.BulkSendCount, this.EventManager, transaction);
            }
            catch (Exception e)
            {
                // An exception here becomes an error result for the brand, matching the other
                // outbound senders.
                ret.SetError("Exception: [" + e.Message + "]");
                LogException(e);
            }

            return (ret);
        }


        /// <summary>
        /// Writes the brand's display colour into colorscheme.css under the CSS directory as the
        /// hue, saturation and lightness variables. When the brand supplies no colour, the file is
        /// left alone. Any failure is only logged, so it never fails brand loading.
        /// </summary>
        private void SetUIColor()
        {
            HSL hsl = null;
            string colorFile = "";
            // These flags record which variables were seen while reading. Only all three together
            // allow the file to be rewritten in place.
            bool foundHue = false, foundLight = false, foundSat = false;

            try
            {
                // CustomDisplayColor is read once. Hue, Saturation and Lightness are formatted
                // exactly as given, with no range checks.
                hsl = _brand.CustomDisplayColor;

                if (hsl != null)
                {
                    LogInfo("Set Custom Color [{0}].", hsl.ToString());

                    // The stylesheet path is the CSS directory combined with the fixed file name
                    // colorscheme.css.
                    colorFile = System.IO.Path.Combine(EventManager.CSSDirectory, "colorscheme.css");
                    LogInfo("Set Custom Color [{0}] in [{1}].", hsl.ToString(), colorFile);

                    if(System.IO.File.Exists(colorFile))
                    {
                        List<string> lines = new List<string>();
                        // The whole file is read into memory before any write, because the same
                        // path is reopened for writing afterwards.
                        using (System.IO.StreamReader reader = new System.IO.StreamReader(colorFile))
                        {
                            string line = "";
                            // The loop reads until ReadLine returns null at end of file. Empty
                            // lines are kept but skip the variable checks.
                            line = reader.ReadLine();
                            while(line != null)
                            {
                                // Lines are matched by substring, so a line that merely mentions
                                // the variable is replaced entirely. The checks are not exclusive,
                                // and a later check sees the already replaced line.
                                if(!string.IsNullOrEmpty(line) && line.Contains("--base-hue:"))
                                {
                                    // Hue is written without a unit and the other two with a
                                    // percent sign. For example, 210, 50 and 40 give "--base-hue:
                                    // 210;", "--base-sat: 50%;" and "--base-light: 40%;".
                                    line = string.Format("  --base-hue: {0};", hsl.Hue);
                                    foundHue = true;
                                }
                                if (!string.IsNullOrEmpty(line) && line.Contains("--base-sat:"))
                                {
                                    line = string.Format("  --base-sat: {0}%;", hsl.Saturation);
                                    foundSat = true;
                                }
                                if (!string.IsNullOrEmpty(line) && line.Contains("--base-light:"))
                                {
                                    line = string.Format("  --base-light: {0}%;", hsl.Lightness);
                                    foundLight = true;
                                }
                                // Every line, changed or not, is kept in its original order, so
                                // the in-place rewrite keeps the rest of the stylesheet.
                                lines.Add(line);

                                line = reader.ReadLine();
                            }
                        }
                        // The stylesheet is rewritten in place only when all three variables were
                        // found. Otherwise the whole file is replaced by the minimal block below,
                        // so any other rules in it are lost.
                        if (foundHue && foundLight && foundSat)
                        {
                            // Passing false for append truncates the file before the collected
                            // lines are written back.
                            using (System.IO.StreamWriter writer = new System.IO.StreamWriter(colorFile, false))
                            {
                                foreach (var line in lines)
                                {
                                    writer.WriteLine(line);
                                }
                            }
                        }

                    }
                    // This runs when the file is missing, or when it lacks any one of the three
                    // variables. In either case the file is created or overwritten with only the
                    // three colour variables.
                    if (!(foundHue && foundLight && foundSat))
                    {
                        // The directory is created when it is missing so that the replacement
                        // write below has somewhere to go.
                        if (!System.IO.Directory.Exists(EventManager.CSSDirectory))
                            System.IO.Directory.CreateDirectory(EventManager.CSSDirectory);
                        using (System.IO.StreamWriter writer = new System.IO.StreamWriter(colorFile, false))
                        {
                            writer.WriteLine(":root {");
                            writer.WriteLine("  --base-hue: {0};", hsl.Hue);
                            writer.WriteLine("  --base-sat: {0}%;", hsl.Saturation);
                            writer.WriteLine("  --base-light: {0}%;", hsl.Lightness);
                            writer.WriteLine("}");
                            writer.Flush();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogException(e);
            }

            // The method returns nothing. Callers cannot tell whether the colour was written,
            // other than from the log.
            return;
        }
    }
}
