namespace com.prideren.zenberix.ose
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Text;
    using com.prideren.zenberix.om;
    using com.prideren.zenberix.omnechannel;

    /// <summary>
    ///  The C# ZenberixStreamEngine acts as the messaging target application. 
    /// It encapsulates specific ZenberixChannel and NVpairs (NewsMsgs) info. Its 
    /// architecture is heavily dependent on Subscriptions and
    /// OMSubscriptions since the engine uses them to find watches.
    /// </summary>
    /// This class defines the following callbacks:
    /// <br>
    /// <li> <CODE>CMD_RQ_CALLBACK<CODE> is sent when a command request message 
    /// arrives. </li>
    /// <br>
    /// <li> <CODE>CMD_MSG_CALLBACK<CODE> is sent when a command message arrives.
    /// </li>
    /// <br>
    /// <li> <CODE>ERROR_CALLBACK<CODE> is sent when an error message arrives.
    /// </li>
    /// <br>
    /// <li> <CODE>PING_CALLBACK<CODE> is sent when a ping message arrives.</li>
    /// 
    internal class ZenberixStreamEngine : OMPrimal
    {
            /// <summary>
            /// Version number.
            /// </summary>
            public const string OMNESTREAMENGINE_VERSION = "18.2.0.0";
        
            /// <summary>
            /// Reason indicating a new image has arrived.
            /// </summary>
            public const int IMAGE_CB = 1;
        
            /// <summary>
            /// Reason indicating an update has arrived.
            /// </summary>
            public const int UPDATE_CB = 2;
        
            /// <summary>
            /// Reason indicating a timeout occurred.
            /// </summary>
            public const int TIMEOUT_CB = 3;
        
            /// <summary>
            /// Reason indicating a flash on has occured.
            /// </summary>
            public const int FLASH_ON_CB = 4;
        
            /// <summary>
            /// Reason indicating a flash off has occured.
            /// </summary>
            public const int FLASH_OFF_CB = 5;
        
            /// <summary>
            /// ZenberixChannel forwarding mode that sends commands to all Zenberix
            /// servers backing up the Admin server.
            /// </summary>
            public const int FORWARD_ALL = 1;
        
            /// <summary>
            /// ZenberixChannel forwarding mode that equally distributes commands
            /// among the Zenberix servers backing up the Admin server.
            /// </summary>
            public const int FORWARD_ROUND_ROBIN = 2;
        
            /// <summary>
            /// ZenberixChannel forwarding mode that forwards a command already in 
            /// forward mode.
            /// </summary>
            public const int FORWARD_ALL_AND_CASCADE = 3;
        
            /// <summary>
            /// ZenberixChannel quiet mode setting that allows argument data in 
            /// SETTINGS messages to be returned without HTML tags.
            /// </summary>
            public const int ENABLE_QUIET_MODE = 1;
        
            /// <summary>
            /// ZenberixChannel quiet mode setting that reverts ZenberixChannel to the
            /// default value of passing back SETTINGS message data with HTML
            /// tags.
            /// </summary>
            public const int DISABLE_QUIET_MODE = 2;
        
            /// <summary>
            /// Initial sequence number before any sequence numbers have been
            /// assigned to messages being sent from ZenberixChannel.
            /// </summary>
            public const int INITIAL_SEQ_NUM = -1;
        
            /// <summary>
            /// Frequency at which list data is compressed;
            /// </summary>
            public const long COMPACTION_FREQ = 100L;

			protected internal const string PACKAGE_PREFIX = "com.prideren.zenberix";
			protected internal const string OSE_PREFIX = PACKAGE_PREFIX + ".ose";
			protected internal const string DEFAULT_HELP = "No help specified.";

            /// <summary>
            /// ZenberixChannel object used to send and receive messages.
            /// </summary>
            protected internal ZenberixChannel PRO_oChannel;
        
            /// <summary>
            /// ZENBERIXVerse to store data in.
            /// </summary>
            protected internal ZENBERIXVerse PRO_oVerse;
        
            /// <summary>
            /// Callout queue used to remove requests that have timed-out.
            /// </summary>
            protected internal OMCallOut PRO_oCallOut;
        
            /// <summary>
            /// Subscriptions object used to find watches.
            /// </summary>
            protected internal OMSubscriptions PRO_oSubs;
        
            /// <summary>
            /// Subscriptions object to match filter keys and non-key fields
            /// </summary>
            protected internal OMSubscriptions PRO_oFilterSubs;
        
            /// <summary>
            /// OseEnc for this engine.
            /// </summary>
            protected internal OseEnc PRO_oEnc;
        
            /// <summary>
            /// Watch timeout handler used as OMObservable for timeout events.
            /// </summary>
            protected internal TimeOutHandler PRO_oTimeOutHandler;
        
            /// <summary>
            /// Other requests' timeout handler used as OMObservable for timeout
            /// events.
            /// </summary>
            protected internal RqTimeOutHandler PRO_oRqTimeOutHandler;
        
            /// <summary>
            /// Flashing handler used as OMObservable for flashes.
            /// </summary>
            protected internal FlashHandler PRO_oFlashHandler;
        
            /// <summary>
            /// List containing the request keys used in the engine.
            /// </summary>
            protected internal IList PRO_oRqKeys;
        
            /// <summary>
            /// Watches list.
            /// </summary>
            protected internal IList PRO_oWatches;
        
            /// <summary>
            /// Filters list.
            /// </summary>
            protected internal IList PRO_oFilters;
        
            /// <summary>
            /// Registered services.
            /// </summary>
            protected internal IDictionary PRO_oRegistrations;
        
            /// <summary>
            /// Watch request hashtable.
            /// </summary>
            protected internal IDictionary PRO_oWatchRqs;
        
            /// <summary>
            /// Other request hashtable.
            /// </summary>
            protected internal IDictionary PRO_oOtherRqs;
        
            /// <summary>
            /// Other request's callback hashtable.
            /// </summary>
            protected internal IDictionary PRO_oOtherCbs;
        
            /// <summary>
            /// Device for this person.
            /// </summary>
            protected internal string PRO_sDevice;
        
            /// <summary>
            /// Name for this engine.
            /// </summary>
            protected internal string PRO_sName;
        
            /// <summary>
            /// Indicates started state
            /// </summary>
            protected internal bool PRO_bStarted;
        
            /// <summary>
            /// Indicates stopped state
            /// </summary>
            protected internal bool PRO_bStopped;
        
            /// <summary>
            /// Determines ownership of ZenberixVerse.
            /// </summary>
            protected internal bool PRO_bOwn;
        
            /// <summary>
            /// Determines whether or not this object has been cleaned;
            /// </summary>
            protected internal bool PRO_bCleaned;
        
            /// <summary>
            /// Context object
            /// </summary>
            protected internal object PRO_oCaller;
        
            /// <summary>
            /// Counter for number of watches that have been created
            /// </summary>
            protected internal long PRO_lWatchesAdded;
        
            /// <summary>
            /// Counter for number of watches removed
            /// </summary>
            protected internal long PRO_lWatchesRemoved;
        
            /// <summary>
            /// Counter for number of requests added
            /// </summary>
            protected internal long PRO_lRequestsAdded;
        
            /// <summary>
            /// Counter for number of requests removed
            /// </summary>
            protected internal long PRO_lRequestsRemoved;
        
            /// <summary>
            /// Counter for number of filters added
            /// </summary>
            protected internal long PRO_lFiltersAdded;
        
            /// <summary>
            /// Counter for number of filters removed
            /// </summary>
            protected internal long PRO_lFiltersRemoved;
        
            /// <summary>
            /// Counter for number of services registered
            /// </summary>
            protected internal long PRO_lSvcsRegistered;
        
            /// <summary>
            /// Counter for number of services unregistered
            /// </summary>
            protected internal long PRO_lSvcsUnregistered;
        
            /// <summary>
            /// Indicates whether OseChannel is in quiet mode.
            /// </summary>
            protected internal bool PRO_bQuietMode;
        
            /// <summary>
            /// Command callback
            /// </summary>
            protected internal CmdCb PRO_oCmdCb;
        
            /// <summary>
            /// Current hot spare group
            /// </summary>
            protected internal string PRO_sHotSpareGrp;
        
            /// <summary>
            /// Name of timer that polls watches
            /// </summary>
            protected internal string PRO_sPollTimer;
        
            /// <summary>
            /// Timer callback of timer that polls watches
            /// </summary>
            protected internal OMTimerCallback PRO_oCompactCB;
        
            /// <summary>
            /// Polled watch count
            /// </summary>
            protected internal int PRO_iPolledWatchCount;
        
            /// <summary>
            /// Polled watch list
            /// </summary>
            protected internal IList PRO_oPolledWatches;
        
            /// <summary>
            /// Default request timeout in milliseconds.
            /// </summary>
            protected internal long PRO_lTimeOut = 4000L;
        
            /// <summary>
            /// Default interval between flashes in milliseconds.
            /// </summary>
            protected internal long PRO_lFlashInterval = 2000L;
        
            /// <summary>
            /// Initial setting for whether or not image requests should timeout;
            /// </summary>
            protected internal bool PRO_bTimeOut = true;
        
            /// <summary>
            /// Used for sequence numbers
            /// </summary>
            protected internal long PRO_lSeqNum = - 1L;
        
            /// <summary>
            /// Rq to use to get updates.
            /// </summary>
            protected internal string PRO_sUpdateRq = "subscribe";
        
            /// <summary>
            /// Rq to use to cancel updates.
            /// </summary>
            protected internal string PRO_sUpdateCancelRq = "unsubscribe";
        
            /// <summary>
            /// Poll frequency parameter
            /// </summary>
            protected internal long PRO_lPollFreq = COMPACTION_FREQ;
        
            /// <summary>
            /// State lock object
            /// </summary>
            protected internal object PRO_oStateLock = new object();

            /// <summary>
            /// Creates an ZenberixStreamEngine object with default settings.
            /// </summary>
            /// <param name="sAdmin">Admin to attach to.</param>
            /// <param name="sDevice">Device name.</param>
            /// <returns> ZenberixStreamEngine.</returns>
            /// <exception>  com.prideren.zenberix.om.OMUsageException.OMUsageException
            /// Thrown when an invalid parameter is specified or an invalid
            /// system state.</exception>
            /// <exception cref="OMRuntimeException"> When an unexpected system 
            /// error occurs.</exception>
            public ZenberixStreamEngine(System.String sAdmin, System.String sDevice)
            {
                // Every constructor sends failures to uninit, which runs Finalizer to release
                // whatever initZenberixStreamEngine had already registered and then rethrows the
                // original exception.
                try
                {
                    // The shorter constructors default to queued sends, blocking flow control,
                    // encoding 1 and no memory threshold.
                    initZenberixStreamEngine(sAdmin, "ose_channel", null, false, false, null, null, null, sDevice, true,
                                         ZenberixChannel.CHANNEL_FLOW_CONTROL_BLOCKING, 1, 0L);
                }
                catch (Exception e)
                {
                    uninit(e);
                }
            }
            
            /// <summary>
            /// Creates an ZenberixStreamEngine object with default settings.
            /// </summary>
            /// <param name="oVerse">ZENBERIXVerse to attach to.</param>
            /// <param name="sDevice">Device name.</param>
            /// <returns> ZenberixStreamEngine.</returns>
            /// <exception> com.prideren.zenberix.om.OMUsageException.OMUsageException  
            /// Thrown when an invalid parameter is specified or an invalid 
            /// system state.</exception>
            /// <exception cref="OMRuntimeException"> When an unexpected system 
            /// error occurs.</exception>
            public ZenberixStreamEngine(ZENBERIXVerse oVerse, System.String sDevice)
            {
                try
                {
                    initZenberixStreamEngine(null, "ose_channel", oVerse, false, false, null, null, null, sDevice, true,
                                         ZenberixChannel.CHANNEL_FLOW_CONTROL_BLOCKING, 1, 0L);
                }
                catch (Exception e)
                {
                    uninit(e);
                }
            }
            
            /// <summary>
            /// Creates an ZenberixStreamEngine object.
            /// </summary>
            /// <param name="sAdmin">Admin to attach to.</param>
            /// <param name="sName">Name of this ZenberixStreamEngine</param>
            /// <param name="sDevice">Device name.</param>
            /// <returns> ZenberixStreamEngine.</returns>
            /// <exception> com.prideren.zenberix.om.OMUsageException.OMUsageException  
            /// Thrown when an invalid parameter is specified or an invalid 
            /// system state.</exception>
            /// <exception cref="OMRuntimeException"> When an unexpected system 
            /// error occurs.</exception>
            public ZenberixStreamEngine(System.String sAdmin, System.String sName, System.String sDevice)
            {
                try
                {
                    initZenberixStreamEngine(sAdmin, sName, null, false, false, null, null, null, sDevice, true,
                                         ZenberixChannel.CHANNEL_FLOW_CONTROL_BLOCKING, 1, 0L);
                }
                catch (Exception e)
                {
                    uninit(e);
                }
            }
            
            /// <summary>
            /// Creates an ZenberixStreamEngine object.
            /// </summary>
            /// <param name="oVerse">ZENBERIXVerse to attach to.</param>
            /// <param name="sName">Name of this ZenberixStreamEngine</param>
            /// <param name="sDevice">Device name.</param>
            /// <returns> ZenberixStreamEngine.</returns>
            /// <exception> com.prideren.zenberix.om.OMUsageException.OMUsageException  
            /// Thrown when an invalid parameter is specified or an invalid 
            /// system state.</exception>
            /// <exception cref="OMRuntimeException"> When an unexpected system 
            /// error occurs.</exception>
            public ZenberixStreamEngine(ZENBERIXVerse oVerse, System.String sName, System.String sDevice)
            {
                try
                {
                    initZenberixStreamEngine(null, sName, oVerse, false, false, null, null, null, sDevice, true,
                                         ZenberixChannel.CHANNEL_FLOW_CONTROL_BLOCKING, 1, 0L);
                }
                catch (Exception e)
                {
                    uninit(e);
                }
            }
            
            /// <summary>
            /// Creates an ZenberixStreamEngine object.
            /// </summary>
            /// <param name="sAdmin">Admin to attach to.</param>
            /// <param name="sName">Name of OSE</param>
            /// <param name="bSecure">Indicates TCP socket should be secure</param>
            /// <param name="bSecureAdmin">Indicates HTTP connection to Admin 
            /// server should be secure</param>
            /// <param name="sAdminSrvr">Admin server name to connect to on a 
            /// secure port</param>
            /// <param name="sDevice">Device name</param>
            /// <param name="iEncoding">Enoding SETTINGS: 1 for UTF-8, 2 for cp1252</param>
            /// <param name="bQueued">Indicates whether or not to queue messages that 
            /// could not be sent because the Zenberix Server is down.</param>
            /// <returns> ZenberixStreamEngine</returns>
            /// <exception>  com.prideren.zenberix.om.OMUsageException.OMUsageException
            /// Thrown when an invalid parameter is specified or an invalid system 
            /// state.</exception>
            /// <exception cref="OMRuntimeException"> When an unexpected system 
            /// error occurs.</exception>
            public ZenberixStreamEngine(System.String sAdmin, System.String sName, 
				bool bSecure, bool bSecureAdmin, System.String sAdminSrvr, 
				System.String sDevice, int iEncoding, bool bQueued)
            {
                try
                {
                    initZenberixStreamEngine(sAdmin, sName, null, bSecure, bSecureAdmin, sAdminSrvr, null, null, sDevice,
                                         bQueued, ZenberixChannel.CHANNEL_FLOW_CONTROL_BLOCKING, iEncoding, 0L);
                }
                catch (Exception e)
                {
                    uninit(e);
                }
            }

			/// <summary>
			/// Creates an ZenberixStreamEngine object.
			/// </summary>
			/// <param name="oVerse">ZENBERIXVerse to attach to.</param>
			/// <param name="sName">Name of OSE</param>
			/// <param name="bSecure">Indicates TCP socket should be secure</param>
			/// <param name="sDevice">Device name</param>
			/// <param name="iEncoding">Enoding SETTINGS: 1 for UTF-8, 2 for cp1252</param>
			/// <param name="bQueued">Indicates whether or not to queue messages that 
			/// could not be sent because the Zenberix Server is down.</param>
			/// <returns> ZenberixStreamEngine</returns>
			/// <exception>  com.prideren.zenberix.om.OMUsageException.OMUsageException
			/// Thrown when an invalid parameter is specified or an invalid system 
			/// state.</exception>
			/// <exception cref="OMRuntimeException"> When an unexpected system 
			/// error occurs.</exception>
			public ZenberixStreamEngine(ZENBERIXVerse oVerse, System.String sName, 
                bool bSecure, System.String sDevice, int iEncoding, bool bQueued)
            {
                try
                {
                    initZenberixStreamEngine(null, sName, oVerse, bSecure, false, null, null, null, sDevice, bQueued,
                                         ZenberixChannel.CHANNEL_FLOW_CONTROL_BLOCKING, iEncoding, 0L);
                }
                catch (Exception e)
                {
                    uninit(e);
                }
            }

            /// <summary>
            /// Creates an ZenberixStreamEngine object.
            /// </summary>
            /// <param name="sAdmin">Admin to attach to.</param>
            /// <param name="sName">Name of OSE</param>
            /// <param name="bSecure">Indicates TCP socket should be secure</param>
            /// <param name="bSecureAdmin">Indicates HTTP connection to Admin 
            /// server should be secure</param>
            /// <param name="sAdminSrvr">Admin server name to connect to on a 
            /// secure port</param>
            /// <param name="sCertFile">Name of certificate file</param>
            /// <param name="sProxyAddr">Address of proxy to tunnel through</param>
            /// <param name="sDevice">Device name</param>
            /// <param name="iEncoding">Enoding SETTINGS: 1 for UTF-8, 2 for cp1252</param>
            /// <param name="bQueued">Indicates whether or not to queue messages that 
            /// could not be sent because the Zenberix Server is down.</param>
            /// <returns> ZenberixStreamEngine</returns>
            /// <exception>  com.prideren.zenberix.om.OMUsageException.OMUsageException
            /// Thrown when an invalid parameter is specified or an invalid system 
            /// state.</exception>
            /// <exception cref="OMRuntimeException"> When an unexpected system 
            /// error occurs.</exception>
            public ZenberixStreamEngine(System.String sAdmin, System.String sName, 
				bool bSecure, bool bSecureAdmin, 
				System.String sAdminSrvr, System.String sCertFile, System.String sProxyAddr, System.String sDevice, int iEncoding,
				bool bQueued)
            {
                try
                {
                    initZenberixStreamEngine(sAdmin, sName, null, bSecure, bSecureAdmin, sAdminSrvr, sCertFile, sProxyAddr,
                                         sDevice, bQueued, ZenberixChannel.CHANNEL_FLOW_CONTROL_BLOCKING, iEncoding, 0L);
                }
                catch (Exception e)
                {
                    uninit(e);
                }
            }

			/// <summary>
			/// Creates an ZenberixStreamEngine object.
			/// </summary>
			/// <param name="oVerse">ZENBERIXVerse to attach to.</param>
			/// <param name="sName">Name of OSE</param>
			/// <param name="bSecure">Indicates TCP socket should be secure</param>
			/// <param name="bSecureAdmin">Indicates HTTP connection to Admin 
			/// server should be secure</param>
			/// <param name="sAdminSrvr">Admin server name to connect to on a 
			/// secure port</param>
			/// <param name="sCertFile">Name of certificate file</param>
			/// <param name="sProxyAddr">Address of proxy to tunnel through</param>
			/// <param name="sDevice">Device name</param>
			/// <param name="iEncoding">Enoding SETTINGS: 1 for UTF-8, 2 for cp1252</param>
			/// <param name="bQueued">Indicates whether or not to queue messages that 
			/// could not be sent because the Zenberix Server is down.</param>
			/// <returns> ZenberixStreamEngine</returns>
			/// <exception>  com.prideren.zenberix.om.OMUsageException.OMUsageException
			/// Thrown when an invalid parameter is specified or an invalid system 
			/// state.</exception>
			/// <exception cref="OMRuntimeException"> When an unexpected system 
			/// error occurs.</exception>
			public ZenberixStreamEngine(ZENBERIXVerse oVerse, System.String sName, 
				bool bSecure, bool bSecureAdmin, 
				System.String sAdminSrvr, System.String sCertFile, System.String sProxyAddr, System.String sDevice, int iEncoding,
				bool bQueued)
            {
                try
                {
                    initZenberixStreamEngine(null, sName, oVerse, bSecure, bSecureAdmin, sAdminSrvr, sCertFile, sProxyAddr,
                                         sDevice, bQueued, ZenberixChannel.CHANNEL_FLOW_CONTROL_BLOCKING, iEncoding, 0L);
                }
                catch (Exception e)
                {
                    uninit(e);
                }
            }
            
            /// <summary>
            /// Creates an ZenberixStreamEngine object.
            /// </summary>
            /// <param name="oVerse">ZENBERIXVerse to attach to.</param>
            /// <param name="sName">Name of OSE</param>
            /// <param name="bSecure">Indicates TCP socket should be secure</param>
            /// <param name="sCertFile">Name of certificate file</param>
            /// <param name="sProxyAddr">Address of proxy to tunnel through</param>
            /// <param name="sDevice">Device name</param>
            /// <param name="iEncoding">Enoding SETTINGS: 1 for UTF-8, 2 for cp1252</param>
            /// <param name="bQueued">Indicates whether or not to queue messages that 
            /// could not be sent because the Zenberix Server is down.</param>
            /// <returns> ZenberixStreamEngine</returns>
            /// <exception>  com.prideren.zenberix.om.OMUsageException.OMUsageException
            /// Thrown when an invalid parameter is specified or an invalid system 
            /// state.</exception>
            /// <exception cref="OMRuntimeException"> When an unexpected system 
            /// error occurs.</exception>
            public ZenberixStreamEngine(ZENBERIXVerse oVerse, System.String sName, 
				bool bSecure, System.String sCertFile, System.String sProxyAddr, System.String sDevice, int iEncoding,
				bool bQueued)
            {
                try
                {
                    initZenberixStreamEngine(null, sName, oVerse, bSecure, false, null, sCertFile, sProxyAddr, sDevice,
                                         bQueued, ZenberixChannel.CHANNEL_FLOW_CONTROL_BLOCKING, iEncoding, 0L);
                }
                catch (Exception e)
                {
                    uninit(e);
                }
            }

			/// <summary>
			/// Creates an ZenberixStreamEngine object.
			/// </summary>
			/// <param name="sAdmin">Admin to attach to.</param>
			/// <param name="sName">Name of OSE</param>
			/// <param name="bSecure">Indicates TCP socket should be secure</param>
			/// <param name="bSecureAdmin">Indicates HTTP connection to Admin 
			/// server should be secure</param>
			/// <param name="sAdminSrvr">Admin server name to connect to on a 
			/// secure port</param>
			/// <param name="sCertFile">Name of certificate file</param>
			/// <param name="sProxyAddr">Address of proxy to tunnel through</param>
			/// <param name="sDevice">Device name</param>
			/// <param name="bQueued">Indicates whether or not to queue messages that 
			/// could not be sent because the Zenberix Server is down.</param>
			/// <param name="iFlowControlType"> ZenberixChannel flow control mode</param>
			/// <param name="iEncoding"> Encoding flag identify the encoding settings message</param>
			/// <param name="lMemThreshold"> The threshold size in bytes to for in memory queing.
			/// </param>
			/// <returns> ZenberixStreamEngine</returns>
			/// <exception>  com.prideren.zenberix.om.OMUsageException.OMUsageException
			/// Thrown when an invalid parameter is specified or an invalid system 
			/// state.</exception>
			/// <exception cref="OMRuntimeException"> When an unexpected system 
			/// error occurs.</exception>
            public ZenberixStreamEngine(System.String sAdmin, System.String sName,
                                    bool bSecure, bool bSecureAdmin,
                                    System.String sAdminSrvr, System.String sCertFile,
                                    System.String sProxyAddr, System.String sDevice, bool bQueued,
                                    int iFlowControlType, int iEncoding, long lMemThreshold)
            {
				try
				{
					initZenberixStreamEngine(sAdmin, sName, null, bSecure, bSecureAdmin, 
						sAdminSrvr, sCertFile, sProxyAddr, sDevice, bQueued, iFlowControlType,
						iEncoding, lMemThreshold);
				}
				catch (Exception e)
				{
					uninit(e);
				}
			}
			
			/// <summary>
			/// Creates an ZenberixStreamEngine object.
			/// </summary>
			/// <param name="oVerse">ZENBERIXVerse to attach to.</param>
			/// <param name="sName">Name of OSE</param>
			/// <param name="bSecure">Indicates TCP socket should be secure</param>
			/// <param name="sCertFile">Name of certificate file</param>
			/// <param name="sProxyAddr">Address of proxy to tunnel through</param>
			/// <param name="sDevice">Device name</param>
			/// <param name="bQueued">Indicates whether or not to queue messages that 
			/// could not be sent because the Zenberix Server is down.</param>
			/// <param name="iFlowControlType"> ZenberixChannel flow control mode</param>
			/// <param name="iEncoding"> Encoding flag identify the encoding settings message</param>
			/// <param name="lMemThreshold"> The threshold size in bytes to for in memory queing.
			/// </param>
			/// <returns> ZenberixStreamEngine</returns>
			/// <exception>  com.prideren.zenberix.om.OMUsageException.OMUsageException
			/// Thrown when an invalid parameter is specified or an invalid system 
			/// state.</exception>
			/// <exception cref="OMRuntimeException"> When an unexpected system 
			/// error occurs.</exception>
            public ZenberixStreamEngine(ZENBERIXVerse oVerse, System.String sName,
                                    bool bSecure, System.String sCertFile,
                                    System.String sProxyAddr, System.String sDevice, bool bQueued,
                                    int iFlowControlType, int iEncoding, long lMemThreshold)
            {
				try
				{
					initZenberixStreamEngine(null, sName, oVerse, bSecure, false, null,
						sCertFile, sProxyAddr, sDevice, bQueued, iFlowControlType,
						iEncoding, lMemThreshold);
				}
				catch (Exception e)
				{
					uninit(e);
				}
			}

            /// <summary>
            /// Starts the ZenberixStreamEngine object.
            /// </summary>
            /// <returns> void</returns>
            /// <exception>  com.prideren.zenberix.om.OMUsageException.OMUsageException
            /// Thrown when an invalid system state.</exception>
            /// <exception cref="OMRuntimeException"> When an unexpected system 
            /// error occurs.</exception>
            public virtual void  start()
            {
                lock (this)
                {
                    if (stopped())
                    {
                        throw OMErrors.OMcreate(11, this, "start");
                    }
                    if (started())
                    {
                        throw OMErrors.OMcreate(8, this, "start");
                    }
                    
                    setStarted(true);
                    
                    // The started flag is set before the channel opens; if openChannel throws, it
                    // is cleared again, so start() can be called once more.
                    try
                    {
                        PRO_oChannel.openChannel();
                    }
                    catch (Exception)
                    {
                        setStarted(false);
                        throw;
                    }
                }
            }
            
            /// <summary>
            /// Stops the ZenberixStreamEngine object.
            /// </summary>
            /// <returns> void</returns>
            /// <exception>  com.prideren.zenberix.om.OMUsageException.OMUsageException
            /// Thrown when an invalid system state.</exception>
            /// <exception cref="OMRuntimeException"> When an unexpected
            /// system error occurs.</exception>
            public virtual void  stop()
            {
                lock (this)
                {
                    if (stopped() || !started())
                    {
                        throw OMErrors.OMcreate(8, this, "stop");
                    }
                    
                    // Stop and cleaned are both set first, which makes a later clean() or
                    // Finalizer() skip their teardown instead of repeating it.
                    setStopped(true);
                    setCleaned(true);

                    PRO_oVerse.OMremoveObject(PRO_sName + ":ZenberixStreamEngine");
                    PRO_oVerse.OMremoveEnc(PRO_sName + "_encyclopedia");
                    
                    // Returns the callout queue to the verse instead of closing it; only the
                    // Finalizer path calls OMclose.
                    PRO_oVerse.OMputCallOut(PRO_oCallOut);
                }
                
                // Must clean outside of this engine's lock
                try
                {
                    // Runs outside the engine lock; the shown comment requires this. Errors 8 and
                    // 11 from an already closed or unopened channel are ignored so that stop still
                    // finishes.
                    PRO_oChannel.clean();
                }
                catch (OMException e)
                {
                    if (e.OMgetLastError() != 8 && e.OMgetLastError() != 11)
                    {
                        throw e;
                    }
                }
                
                // The verse is shut down only when this engine created it; a caller-supplied verse
                // is left running.
                if (PRO_bOwn)
                {
                    PRO_oVerse.OMshutdown();
                }
            }

            /// <summary> 
            /// Deallocates internal structures, clears the ZenberixStreamEngine for 
            /// garbage collection, but does not stop it. It should not typically
            /// be called by application methods.</summary>
            /// <returns> 
            /// void</returns>
            /// <exception cref="OMRuntimeException"> When an unexpected system 
            /// error occurs.</exception>
            public virtual void  clean()
            {
                lock (this)
                {
                    // Cleaning is one-shot. The flag is set before Finalizer runs, so a failed
                    // finalize is not retried, and any failure is reported as error 1.
                    if (cleaned())
                    {
                        return;
                    }
                    
                    setCleaned(true);
                    
                    try
                    {
                        // call finalizer
                        Finalizer();
                    }
                    catch (Exception)
                    {
                        throw OMErrors.OMcreate(1, this, "clean");
                    }
                }
            }
            
            /// <summary>
            /// Adds a filter to the ZenberixStreamEngine.
            /// </summary>
            /// <returns> FilterInfo object.
            /// </returns>
            /// <exception cref="OMRuntimeException"> when an unexpected system 
            /// error occurs.</exception>
            public FilterInfo addFilter()
            {
                lock (this)
                {
                    FilterInfo oFilter = new FilterInfo(PRO_oFilterSubs);
                    PRO_oFilters.Add(oFilter);
                    
                    PRO_lFiltersAdded++;
                    
                    return oFilter;
                }
            }
            
            /// <summary>
            /// Removes a filter from the ZenberixStreamEngine.
            /// </summary>
            /// <param name="oFilter">FilterInfo object to remove.</param>
            /// <returns> void</returns>
            /// <exception cref="OMUsageException"> when an invalid parameter is 
            /// specified or an invalid system state.</exception>
            /// <exception cref="OMRuntimeException"> when an unexpected system 
            /// error occurs.</exception>
            public void  removeFilter(FilterInfo oFilter)
            {
                lock (this)
                {
                    if (oFilter == null)
                    {
                        throw OMErrors.OMcreate(11, this, "removeFilter");
                    }
                    
                    if (!PRO_oFilters.Contains(oFilter))
                    {
                        throw OMErrors.OMcreate(7, this, "removeFilter");
                    }

                    // A filter still attached to watches cannot be removed; the watches must
                    // detach it first (see detachFilters).
                    if (oFilter.PRO_iAssocWatches > 0)
                    {
                        throw OMErrors.OMcreate(9, this, "removeFilter");
                    }

                    oFilter.delete();
                    
                    PRO_oFilters.Remove(oFilter);
                    
                    PRO_lFiltersRemoved++;
                }
            }
            
            /// <summary>
            /// Adds a request key structure to the ZenberixStreamEngine.
            /// </summary>
            /// <param name="aiKeys">Integer array of keys for this request.
            /// </param>
            /// <param name="sRqName">Name of this request.</param>
            /// <returns> RqInfo object.</returns>
            /// <exception cref="OMRuntimeException"> when an unexpected system 
            /// error occurs.</exception>
            public virtual RqInfo addRqInfo(int[] aiKeys, System.String sRqName)
            {
                lock (this)
                {
                    RqInfo oRqKeys = new RqInfo(aiKeys, sRqName);
                    PRO_oRqKeys.Add(oRqKeys);
                    
                    return oRqKeys;
                }
            }

            /// <summary>
            /// Returns the ZenberixChannel connection status.
            /// </summary>
            /// <returns> int
            /// </returns>
            /// <exception cref="OMRuntimeException">when an unexpected system 
            /// error occurs.</exception>
            public virtual int getConnectionStatus()
            {
                lock (this)
                {
                    return PRO_oChannel.getStatus();
                }
            }

            /// <summary>
            /// Creates a request message and sends it out.</summary>
            /// <param name="oRqMsg">Request message to send.</param>
            /// <param name="oNotify">Callback to invoke when response is received 
            /// or timeout occurs.</param>
            /// <param name="oContext">Caller's context object for convenience.
            /// </param>
            /// <returns> OMRequest</returns>
            /// <exception>  com.prideren.zenberix.om.OMUsageException.OMUsageException
            /// when an invalid parameter is specified, an invalid message state 
            /// or an invalid system state.</exception>
            /// <exception cref="OMRuntimeException"> when an unexpected system 
            /// error occurs.</exception>
            public virtual OMRequest addRq(com.prideren.zenberix.om.OMNM oRqMsg, RqCb oNotify, object oContext)
            {
                lock (this)
                {
                    return configureRq(oRqMsg, oNotify, 0L, true, oContext);
                }
            }
            
            /// <summary>
            /// Creates a request message and sends it out but does not store 
            /// recieved response messages for later usage. This prevents the 
            /// need to clean the request later.</summary>
            /// <param name="oRqMsg">Request message to send.</param>
            /// <param name="oNotify">Callback to invoke when response is received 
            /// or timeout occurs.</param>
            /// <param name="oContext">Caller's context object for convenience.
            /// </param>
            /// <returns> OMRequest</returns>
            /// <exception>  com.prideren.zenberix.om.OMUsageException.OMUsageException
            /// when an invalid parameter is specified, an invalid message state 
            /// or an invalid system state.</exception>
            /// <exception cref="OMRuntimeException"> when an unexpected system 
            /// error occurs.</exception>
            public virtual OMRequest addRqDontStore(com.prideren.zenberix.om.OMNM oRqMsg, RqCb oNotify, object oContext)
            {
                lock (this)
                {
                    return configureRq(oRqMsg, oNotify, 0L, false, oContext);
                }
            }
            
            /// <summary>
            /// Creates a request message and sends it out after overriding the 
            /// default timeout value.</summary>
            /// <param name="oRqMsg">Request message to send.</param>
            /// <param name="oNotify">Callback to invoke when response is received 
            /// or timeout occurs.</param>
            /// <param name="lTimeOut">Timeout in milliseconds.</param>
            /// <param name="oContext">Caller's context object for convenience.
            /// </param>
            /// <returns> OMRequest</returns>
            /// <exception>  com.prideren.zenberix.om.OMUsageException.OMUsageException
            /// when an invalid parameter is specified, an invalid message state 
            /// or an invalid system state.</exception>
            /// <exception cref="OMRuntimeException"> when an unexpected system 
            /// error occurs.</exception>
            public virtual OMRequest addRq(com.prideren.zenberix.om.OMNM oRqMsg, RqCb oNotify, long lTimeOut, object oContext)
            {
                lock (this)
                {
                    return configureRq(oRqMsg, oNotify, lTimeOut, true, oContext);
                }
            }
            
            /// <summary>
            /// Creates a request message and sends it out but does not store 
            /// recieved response messages for later usage after overriding the 
            /// default timeout value.</summary>
            /// <param name="oRqMsg">Request message to send.</param>
            /// <param name="oNotify">Callback to invoke when response is received 
            /// or timeout occurs.</param>
            /// <param name="lTimeOut">Timeout in milliseconds.</param>
            /// <param name="oContext">Caller's context object for convenience.
            /// </param>
            /// <returns> OMRequest</returns>
            /// <exception cref="OMUsageException"> when an invalid parameter is 
            /// specified, an invalid message state or an invalid system state.
            /// </exception>
            /// <exception cref="OMRuntimeException"> when an unexpected system 
            /// error occurs.</exception>
            public virtual OMRequest addRqDontStore(com.prideren.zenberix.om.OMNM oRqMsg, RqCb oNotify, long lTimeOut, object oContext)
            {
                lock (this)
                {
                    return configureRq(oRqMsg, oNotify, lTimeOut, false, oContext);
                }
            }
            
            /// <summary>
            /// Removes a request from the callout queue data structure.</summary>
            /// <param name="oRq">Request to remove.</param>
            /// <returns> void</returns>
            /// <exception cref="OMUsageException"> when an invalid parameter is 
            /// specified, an invalid message state or an invalid system state.
            /// </exception>
            /// <exception cref="OMRuntimeException"> when an unexpected system 
            /// error occurs.</exception>
            public virtual void  removeRq(OMRequest oRq)
            {
                lock (this)
                {
                    if (oRq == null)
                    {
                        throw OMErrors.OMcreate(11, this, "removeRq");
                    }
                    
                    // The timeout is zeroed before the request is unlinked so it does not fire
                    // after removal. Error 7 from the callout means the request was not queued (no
                    // timeout, or already expired), and that is accepted.
                    oRq.OMsetTimeOut(0L);
                    
                    PRO_oOtherRqs.Remove(oRq.OMgetId());
                    PRO_oOtherCbs.Remove(oRq.OMgetId());
                    
                    try
                    {
                        PRO_oCallOut.OMdelete(oRq);
                    }
                    catch (OMException e)
                    {
                        if (e.OMgetLastError() != 7)
                        {
                            throw e;
                        }
                    }
                    
                    // Counts every removal call that gets this far, even when the id was never in
                    // the tables.
                    PRO_lRequestsRemoved++;
                }
            }

            /// <summary>
            /// Registers a service category name with rule set to
            /// Register rule.
            /// </summary>
            /// <param name="sSrvc">Service name</param>
            public virtual void  registerSrvc(System.String sSrvc)
            {
                registerSrvc(sSrvc, sSrvc, DEFAULT_HELP, RegInfo.REGISTER);
            }
            
            /// <summary>
            /// Registers a service category name with the given rule.
            /// </summary>
            /// <param name="sSrvc">Service name</param>
            /// <param name="iRule">Rule for this service</param>
            public virtual void  registerSrvc(System.String sSrvc, int iRule)
            {
                registerSrvc(sSrvc, sSrvc, DEFAULT_HELP, iRule);
            }
            
            /// <summary>
            /// Registers a service and page name.
            /// </summary>
            /// <param name="sSrvc">Service name</param>
            /// <param name="sPage">Page for this service</param>
            /// <param name="iRule">Rule for this service</param>
            public virtual void  registerSrvc(System.String sSrvc, System.String sPage, int iRule)
            {
                registerSrvc(sSrvc, sPage, DEFAULT_HELP, iRule);
            }
            
            /// <summary>
            /// Registers a service category name with page, help text and rule.
            /// </summary>
            /// <param name="sSrvc">Service name</param>
            /// <param name="sPage">Admin page available for access for this 
            /// service</param>
            /// <param name="sHelp">Help text explaining the service name</param>
            /// <param name="iRule">Rule for this service</param>
            public virtual void  registerSrvc(System.String sSrvc, System.String sPage, System.String sHelp, int iRule)
            {
                lock (this)
                {
                    RegInfo oRegInfo;
                    
                    try
                    {
                        oRegInfo = new RegInfo(sSrvc, sPage, iRule);
                    }
                    catch (OMException e)
                    {
						throw OMErrors.OMappend(e, 6, this, "registerSrvc");
					}

                    try
                    {
                        PRO_oEnc.OMaddPageRef(sSrvc, sPage, sHelp, 0, false);
                    }
                    catch (OMException e)
                    {
                        throw OMErrors.OMappend(e, 1011, this, "registerSrvc");
                    }

                    // The registration is stored locally before it is sent, so it is kept while
                    // disconnected. Error 11 on send is tolerated and keeps the entry; any other
                    // send error rolls back both the map entry and the page ref.
                    PRO_oRegistrations[sSrvc] = oRegInfo;

                    if (getConnectionStatus() == ZenberixChannel.CONNECTED)
                    {
                        try
                        {
                            PRO_oChannel.sendMsg(buildRegRq(oRegInfo));
                        }
                        catch (OMException e)
                        {
                            if (e.OMgetLastError() != 11)
                            {
                                PRO_oRegistrations.Remove(sSrvc);
                                PRO_oEnc.OMremovePageRef(sSrvc);
                                throw e;
                            }
                        }
                    }
                    PRO_lSvcsRegistered++;
                }
            }
            
            /// <summary>
            /// Unregisters a service category name.
            /// </summary>
            /// <param name="sSrvc">Name of service to unregister.</param>
            /// <returns> void</returns>
            /// <exception cref="OMUsageException"> when an invalid parameter is 
            /// specified, an invalid message state or an invalid system state.
            /// </exception>
            /// <exception cref="OMRuntimeException"> when an unexpected system 
            /// error occurs.</exception>
            public virtual void  unregisterSrvc(System.String sSrvc)
            {
                lock (this)
                {
                    if (sSrvc == null)
                    {
                        throw OMErrors.OMcreate(6, this, "unregisterSrvc");
                    }
                    
                    // An unknown service raises error 7. Local state is removed before the send,
                    // so a send failure other than 11 still leaves the service unregistered
                    // locally.
                    RegInfo oRegInfo = (RegInfo) PRO_oRegistrations[sSrvc];
                    if (oRegInfo == null)
                    {
                        throw OMErrors.OMcreate(7, this, "unregisterSrvc");
                    }
                    
                    PRO_oRegistrations.Remove(sSrvc);

                    try
                    {
                        PRO_oEnc.OMremovePageRef(sSrvc);
                    }
                    catch (OMException e)
                    {
                        throw OMErrors.OMappend(e, 1011, this, "unregisterSrvc");
                    }

                    if (getConnectionStatus() == ZenberixChannel.CONNECTED)
                    {
                        try
                        {
                            PRO_oChannel.sendMsg(buildUnregRq(oRegInfo));
                        }
                        catch (OMException e)
                        {
                            if (e.OMgetLastError() != 11)
                            {
                                throw e;
                            }
                        }
                    }

                    PRO_lSvcsUnregistered++;
                }
            }

            /// <summary>
            /// Registers an OSE as a hot spare in the specified fail over group.
            /// </summary>
            /// <param name="sGroup">Fail over group to join.</param>
            /// <returns> void</returns>
            /// <exception cref="OMUsageException"> when an invalid parameter is 
            /// specified, an invalid message state or an invalid system state.
            /// </exception>
            /// <exception cref="OMRuntimeException"> when an unexpected system 
            /// error occurs.</exception>
            public virtual void  registerHotSpare(System.String sGroup)
            {
                lock (this)
                {
                    // Only one hot spare group is allowed at a time; call unregisterHotSpare
                    // before joining another.
                    if (PRO_sHotSpareGrp != null)
                    {
                        throw OMErrors.OMcreate(9, this, "registerHotSpare");
                    }
                    if (getConnectionStatus() == ZenberixChannel.CONNECTED)
                    {
                        try
                        {
                            PRO_oChannel.sendMsg(buildAddHotSpareRq(sGroup));
                        }
                        catch (OMException e)
                        {
                            if (e.OMgetLastError() != 11)
                            {
                                throw e;
                            }
                        }
                    }
                    
                    // The group is recorded even when disconnected or when the send failed with
                    // error 11.
                    PRO_sHotSpareGrp = sGroup;
                }
            }
            
            /// <summary>
            /// Unregisters ZenberixStreamEngine as a hot spare from the specified 
            /// fail over group.
            /// </summary>
            /// <returns> void</returns>
            /// <exception cref="OMUsageException"> when an invalid message state 
            /// or an invalid system state.</exception>
            /// <exception cref="OMRuntimeException"> when an unexpected system 
            /// error occurs.</exception>
            public virtual void  unregisterHotSpare()
            {
                // Unlike registerHotSpare, this method takes no engine lock.
                if (PRO_sHotSpareGrp == null)
                {
                    throw OMErrors.OMcreate(8, this, "unregisterHotSpare");
                }
                if (getConnectionStatus() == ZenberixChannel.CONNECTED)
                {
                    try
                    {
                        PRO_oChannel.sendMsg(buildRmvHotSpareRq(PRO_sHotSpareGrp));
                    }
                    catch (OMException e)
                    {
                        if (e.OMgetLastError() != 11)
                        {
                            throw e;
                        }
                    }
                }
                
                PRO_sHotSpareGrp = null;
            }
            
            /// <summary>
            /// Returns the current hot spare group.
            /// </summary>
            /// <returns> Hot spare group
            /// </returns>
            public string getHotSpareGroup()
            {
                return PRO_sHotSpareGrp;
            }
            
            /// <summary>
            /// Adds a watch to the ZenberixStreamEngine.
            /// </summary>
            /// <param name="oRqInfo">Reference to request information structure
            /// corresponding to the key set that guides the sending and parsing 
            /// of the request and the matching of this watch.</param>
            /// <param name="asKeysIn">Corresponding key data for the request.
            /// </param>
            /// <param name="iType">Watch type (image, update or mixed).</param>
            /// <param name="oNotify">Callback to be notified when a request is 
            /// received. This should not be synchronous and message-free to avoid 
            /// extensive buffering if the receiving method is not quick
            /// enough.</param>
            /// <param name="oContext">Context object passed to watch callback.
            /// </param>
            /// <param name="bFlash">Indicates if flashing should be done.</param>
            /// <param name="bEnabled">Indicates if this watch is enabled.</param>
            /// <returns> WatchInfo object.
            /// </returns>
            /// <exception cref="OMUsageException"> when an invalid message state 
            /// or an invalid system state.</exception>
            /// <exception cref="OMRuntimeException"> when an unexpected system 
            /// error occurs.</exception>
            public virtual WatchInfo addWatch(RqInfo oRqInfo, System.String[] asKeysIn, int iType, WatchCb oNotify, object oContext, bool bFlash, bool bEnabled)
            {
                return configureWatch(oRqInfo, asKeysIn, iType, oNotify, oContext, bFlash, PRO_lFlashInterval, PRO_bTimeOut, PRO_lTimeOut, bEnabled, false, true);
            }
            
            /// <summary>
            /// Adds a watch to the ZenberixStreamEngine.
            /// </summary>
            /// <param name="oRqInfo">Reference to request information structure
            /// corresponding to the key set that guides the sending and parsing 
            /// of the request and the matching of this watch.</param>
            /// <param name="asKeysIn">Corresponding key data for the request.
            /// </param>
            /// <param name="iType">Watch type (image, update or mixed).</param>
            /// <param name="oNotify">Callback to be notified when a request is 
            /// received. This should not be synchronous and message-free to avoid 
            /// extensive buffering if the receiving method is not quick
            /// enough.</param>
            /// <param name="oContext">Context object passed to watch callback.
            /// </param>
            /// <param name="bFlash">Indicates if flashing should be done.</param>
            /// <param name="lFlashInterval">Flash interval in milliseconds.
            /// </param>
            /// <param name="bTimeOut">Indicates whether or not image request 
            /// should timeout</param>
            /// <param name="lTimeOut">Image request timeout in milliseconds
            /// </param>
            /// <param name="bEnabled">Indicates if this watch is enabled.</param>
            /// <param name="bPolled">Indicates if this watch is polled.</param>
            /// <param name="bActivated">Indicates if this watch is activated.</param>
            /// <returns> WatchInfo object.
            /// </returns>
            /// <exception cref="OMUsageException"> when an invalid message state 
            /// or an invalid system state.</exception>
            /// <exception cref="OMRuntimeException"> when an unexpected system 
            /// error occurs.</exception>
            public virtual WatchInfo addWatch(RqInfo oRqInfo, System.String[] asKeysIn, int iType, WatchCb oNotify, object oContext,
											  bool bFlash, long lFlashInterval, bool bTimeOut, long lTimeOut, bool bEnabled, bool bPolled,
                                              bool bActivated)
            {
                return configureWatch(oRqInfo, asKeysIn, iType, oNotify, oContext, bFlash, lFlashInterval, bTimeOut,
                                      lTimeOut, bEnabled, bPolled, bActivated);
            }
            
            /// <summary>
            /// Adds a key-less watch to the ZenberixStreamEngine. This form creates a
            /// data stream match.
            /// </summary>
            /// <param name="aiFlds">Field identifiers list.</param>
            /// <param name="asData">Field data list.</param>
            /// <param name="oNotify">Callback to be notified when a request is 
            /// received. This should not be synchronous and message-free to avoid 
            /// extensive buffering if the receiving method is not quick enough.
            /// </param>
            /// <param name="oContext">Context object passed to watch callback.
            /// </param>
            /// <param name="bFlash">Indicates if flashing should be done.</param>
            /// <param name="lFlashInterval">If flashing is enabled, this is the
            /// flash interval in milliseconds.</param>
            /// <param name="bEnabled">Indicates if this watch is enabled.</param>
            /// <param name="bPolled">Indicates if this watch is polled.</param>
            /// <param name="bActivated">Indicates if this watch is activated.</param>
            /// <returns> WatchInfo object.
            /// </returns>
            /// <exception cref="OMUsageException"> when an invalid message state 
            /// or an invalid system state.</exception>
            /// <exception cref="OMRuntimeException"> when an unexpected system
            /// error occurs.</exception>
            public virtual WatchInfo addWatch(int[] aiFlds, System.String[] asData, WatchCb oNotify, object oContext, bool bFlash, long lFlashInterval, bool bEnabled, bool bPolled, bool bActivated)
            {
                lock (this)
                {
                    WatchInfo oWatch = null;
                    OMField[] aFldId = null;
                    IList oWatchList = null;

                    // A flashing watch needs a positive interval; a zero or negative interval is
                    // rejected before the watch is built.
                    if (bFlash && lFlashInterval <= 0)
                    {
                        throw OMErrors.OMcreate(6, this, "addWatch");
                    }

                    oWatch = new WatchInfo(this, aiFlds, asData, oNotify, PRO_sUpdateRq, PRO_sUpdateCancelRq, oContext,
                                           bFlash, lFlashInterval, bEnabled, bActivated);
                    
                    // aiFlds and asData are read by the same index, so asData must be at least as
                    // long as aiFlds. A null data entry makes a field-only (wildcard) match.
                    aFldId = new OMField[aiFlds.Length];
                    for (int i = 0; i < aFldId.Length; i++)
                    {
                        if (asData[i] != null)
                        {
                            aFldId[i] = new OMField(aiFlds[i], asData[i]);
                        }
                        else
                        {
                            aFldId[i] = new OMField(aiFlds[i]);
                        }
                    }

                    // Watches with identical field sets share one subscription list, so only the
                    // first watch on a set sends an updates request.
                    if ((oWatchList = (IList) PRO_oSubs.OMfind(aFldId)) == null)
                    {
                        oWatchList = new ArrayList();
                        PRO_oSubs.OMadd(aFldId, oWatchList);
                    }

                    oWatchList.Add(oWatch);
                    PRO_oWatches.Add(oWatch);

                    if (bPolled)
                    {
                        setPolled(oWatch);
                    }

                    if (bFlash)
                    {
                        oWatch.PRO_oFlasher.addObserver(PRO_oFlashHandler);
                    }
                    
                    if (oWatchList.Count == 1)
                    {
                        if (bActivated &&
                            getConnectionStatus() == ZenberixChannel.CONNECTED)
                        {
                            try
                            {
                                PRO_oChannel.sendRawMsg(oWatch.buildUpdatesRq());
                            }
                            catch (OMException e)
                            {
                                // On a send failure other than 11 the whole subscription entry is
                                // removed, even if it already held other watches; rollback only
                                // runs when this watch was the first entry.
                                if (e.OMgetLastError() != 11)
                                {
                                    PRO_oSubs.OMremove(aFldId);
                                
                                    PRO_oWatches.Remove(oWatch);

                                    if (bFlash)
                                    {
                                        oWatch.PRO_oFlasher.deleteObserver(PRO_oFlashHandler);
                                    }

                                    throw e;
                                }
                            }
                        }
                    }
                    
                    PRO_lWatchesAdded++;
                    
                    return oWatch;
                }
            }
            
            /// <summary>
            /// Expands a watch with keys supplied in string form.
            /// </summary>
            /// <param name="oWatch">Watch to expand.</param>
            /// <param name="asKeyData">Key data list.</param>
            /// <returns> void</returns>
            /// <exception cref="OMUsageException"> When an invalid parameter is 
            /// specified, an invalid message state or an invalid system state.
            /// </exception>
            /// <exception cref="OMRuntimeException"> When an unexpected system 
            /// error occurs.</exception>
            public virtual void  expandWatch(WatchInfo oWatch, System.String[] asKeyData)
            {
                lock (this)
                {
                    if (oWatch == null || asKeyData == null)
                    {
                        throw OMErrors.OMcreate(11, this, "expandWatch");
                    }

                    if (!containsWatch(oWatch))
                    {
                        throw OMErrors.OMcreate(7, this, "expandWatch");
                    }

                    if (oWatch.getType() != WatchCb.IMAGE_ONLY && 
                        oWatch.getType() != WatchCb.IMAGE_AND_UPDATES)
                    {
                        throw OMErrors.OMcreate(6, this, "expandWatch");
                    }
                    
                    RqInfo oRqInfo = oWatch.getRqInfo();
                    OMRequest oRq = oWatch.getRqObj();
                    
                    // A pending image timeout is cancelled before the keys are expanded, and
                    // restarted below for the expanded request. Error 7 means it was not queued.
                    if (oWatch.PRO_bTimeOut)
                    {
                        try
                        {
                            PRO_oCallOut.OMdelete(oWatch.PRO_oRequest);
                        }
                        catch (OMException e)
                        {
                            if (e.OMgetLastError() != 7)
                            {
                                throw e;
                            }
                        }
                    }
                    
                    int[] aiKeys = oRqInfo.getKeys();
                    OMField[] aFldId = new OMField[aiKeys.Length];
                    
                    // The key count must equal the RqInfo key count, and every key must be
                    // non-null; partial keys are not allowed for image expansion.
                    if (aiKeys.Length != asKeyData.Length)
                    {
                        throw OMErrors.OMcreate(6, this, "expandWatch");
                    }

                    // build add this expand (set of keys) as a subscription
                    // so subsequent updates will be accounted for
                    for (int i = 0; i < aiKeys.Length; i++)
                    {
                        if (asKeyData[i] != null)
                        {
                            aFldId[i] = new OMField(aiKeys[i], asKeyData[i]);
                        }
                        else
                        {
                            throw OMErrors.OMcreate(6, this, "expandWatch");
                        }
                    }
                    
                    // expandKeys returning false means the watch already covers this key set,
                    // reported as error 8.
                    if (!oWatch.expandKeys(aFldId, PRO_oSubs))
                    {
                        throw OMErrors.OMcreate(8, this, "expandWatch");
                    }
                    
                    IList oWatchList;
                    if ((oWatchList = (IList) PRO_oSubs.OMfind(aFldId)) == null)
                    {
                        oWatchList = new ArrayList();
                        PRO_oSubs.OMadd(aFldId, oWatchList);
                    }

                    oWatchList.Add(oWatch);
                    
                    // send image request to the Admin server
                    oWatch.expandImage(aFldId);

                    if (oWatch.PRO_bTimeOut)
                    {
                        oWatch.PRO_oRequest.OMstartClock();

                        if (oWatch.isActivated())
                        {
                            PRO_oCallOut.OMinsert(oRq, oWatch, false, oRq.OMgetTimeOut());
                        }
                    }
                    
                    if (oWatch.isActivated() &&
                        getConnectionStatus() == ZenberixChannel.CONNECTED)
                    {
                        try
                        {
                            PRO_oChannel.sendMsg(oRq.OMcreateRqNM(aFldId));
                            
                            // The updates request is sent only when this watch is the first
                            // subscriber on the new key set and the watch type takes updates.
                            if (oWatchList.Count == 1)
                            {
                                if (oWatch.getType() == WatchCb.UPDATES_ONLY || 
                                    oWatch.getType() == WatchCb.IMAGE_AND_UPDATES)
                                {
                                    PRO_oChannel.sendRawMsg(oWatch.buildExpandedUpdateRq(aFldId));
                                }
                            }
                        }
                        catch (OMException e)
                        {
                            if (e.OMgetLastError() != 11)
                            {
                                PRO_oSubs.OMremove(aFldId);
                                throw e;
                            }
                        }
                    }
                }
            }
            
            /// <summary>
            /// Expands a watch with data supplied in non-string form.
            /// </summary>
            /// <param name="oWatch">Watch to expand.</param>
            /// <param name="aiFlds">Key field list</param>
            /// <param name="asData">Key data list</param>
            /// <returns> void</returns>
            /// <exception cref="OMUsageException"> When an invalid parameter is 
            /// specified, an invalid message state or an invalid system state.
            /// </exception>
            /// <exception cref="OMRuntimeException"> When an unexpected system 
            /// error occurs.</exception>
            public virtual void  expandWatch(WatchInfo oWatch, int[] aiFlds, System.String[] asData)
            {
                lock (this)
                {
                    if (oWatch == null || aiFlds == null || asData == null)
                    {
                        throw OMErrors.OMcreate(11, this, "expandWatch");
                    }
                    
                    if (aiFlds.Length != asData.Length)
                    {
                        throw OMErrors.OMcreate(6, this, "expandWatch");
                    }

                    if (!containsWatch(oWatch))
                    {
                        throw OMErrors.OMcreate(7, this, "expandWatch");
                    }

                    // Field-based expansion applies only to watches that take updates; key-based
                    // expansion (above) applies only to image watches.
                    if (oWatch.getType() != WatchCb.UPDATES_ONLY && 
                        oWatch.getType() != WatchCb.IMAGE_AND_UPDATES)
                    {
                        throw OMErrors.OMcreate(6, this, "expandWatch");
                    }

                    OMField[] aFldId = new OMField[aiFlds.Length];

                    for (int i = 0; i < aFldId.Length; i++)
                    {
                        if (asData[i] == null)
                        {
                            aFldId[i] = new OMField(aiFlds[i]);
                        }
                        else
                        {
                            aFldId[i] = new OMField(aiFlds[i], asData[i]);
                        }
                    }

                    if (!oWatch.expandSub(aFldId, PRO_oSubs))
                    {
                        throw OMErrors.OMcreate(8, this, "expandWatch");
                    }
                    
                    IList oWatchList;
                    if ((oWatchList = (IList) PRO_oSubs.OMfind(aFldId)) == null)
                    {
                        oWatchList = new ArrayList();
                        PRO_oSubs.OMadd(aFldId, oWatchList);
                    }

                    oWatchList.Add(oWatch);
                        
                    if (oWatchList.Count == 1 &&
                            oWatch.isActivated() &&
                            getConnectionStatus() == ZenberixChannel.CONNECTED)
                    {
                        try
                        {
                            PRO_oChannel.sendRawMsg(oWatch.buildExpandedUpdateRq(aFldId));
                        }
                        catch (OMException e)
                        {
                            if (e.OMgetLastError() != 11)
                            {
                                PRO_oSubs.OMremove(aFldId);
                                throw e;
                            }
                        }
                    }
                }
            }
            
            /// <summary>
            /// Contracts a watch with keys supplied in string form.
            /// </summary>
            /// <param name="oWatch">Watch to contract.</param>
            /// <param name="asKeyData">Key data list.</param>
            /// <returns> void</returns>
            /// <exception cref="OMUsageException"> When an invalid parameter is 
            /// specified, an invalid message state or an invalid system state.
            /// </exception>
            /// <exception cref="OMRuntimeException"> When an unexpected system 
            /// error occurs.</exception>
            public virtual void  contractWatch(WatchInfo oWatch, System.String[] asKeyData)
            {
                lock (this)
                {
                    if (oWatch == null || asKeyData == null)
                    {
                        throw OMErrors.OMcreate(11, this, "contractWatch");
                    }
                    
                    if (!containsWatch(oWatch))
                    {
                        throw OMErrors.OMcreate(7, this, "contractWatch");
                    }

                    if (oWatch.getType() != WatchCb.IMAGE_ONLY && 
                        oWatch.getType() != WatchCb.IMAGE_AND_UPDATES)
                    {
                        throw OMErrors.OMcreate(6, this, "contractWatch");
                    }
                    
                    RqInfo oRqInfo = oWatch.getRqInfo();
                    oWatch.getRqObj();
                    
                    int[] aiKeys = oRqInfo.getKeys();
                    OMField[] aFldId = new OMField[aiKeys.Length];
                    
                    if (aiKeys.Length != asKeyData.Length)
                    {
                        throw OMErrors.OMcreate(6, this, "contractWatch");
                    }

                    for (int i = 0; i < aiKeys.Length; i++)
                    {
                        if (asKeyData[i] != null)
                        {
                            aFldId[i] = new OMField(aiKeys[i], asKeyData[i]);
                        }
                        else
                        {
                            throw OMErrors.OMcreate(6, this, "contractWatch");
                        }
                    }
                    
                    if (!oWatch.contractKeys(aFldId))
                    {
                        throw OMErrors.OMcreate(7, this, "contractWatch");
                    }
                    
                    // contractKeys succeeded, so the subscription list for these keys is expected
                    // to exist here.
                    IList oWatchList = (IList) PRO_oSubs.OMfind(aFldId);
                    
                    oWatchList.Remove(oWatch);
                    
                    // remove the image being contracted
                    oWatch.contractImage(aFldId);
                    
                    // The updates are cancelled upstream only when no watch is left on this key
                    // set.
                    if (oWatchList.Count == 0)
                    {
                        PRO_oSubs.OMremove(aFldId);

                        if (oWatch.isActivated() && 
                            getConnectionStatus() == ZenberixChannel.CONNECTED)
                        {
                            try
                            {
                                PRO_oChannel.sendRawMsg(oWatch.buildContractedUpdateRq(aFldId));
                            }
                            catch (OMException e)
                            {
                                if (e.OMgetLastError() != 11)
                                {
                                    throw e;
                                }
                            }
                        }
                    }
                }
            }
            
            /// <summary>
            /// Contracts a watch with data supplied in non-string form.
            /// </summary>
            /// <param name="oWatch">Watch to contract.</param>
            /// <param name="aiFlds">Key field list</param>
            /// <param name="asData">Key data list</param>
            /// <returns> void</returns>
            /// <exception cref="OMUsageException"> When an invalid parameter is 
            /// specified, an invalid message state or an invalid system state.
            /// </exception>
            /// <exception cref="OMRuntimeException"> When an unexpected system 
            /// error occurs.</exception>
            public virtual void  contractWatch(WatchInfo oWatch, int[] aiFlds, System.String[] asData)
            {
                lock (this)
                {
                    if (oWatch == null || aiFlds == null || asData == null)
                    {
                        throw OMErrors.OMcreate(11, this, "contractWatch");
                    }
                
                    if (aiFlds.Length != asData.Length)
                    {
                        throw OMErrors.OMcreate(6, this, "contractWatch");
                    }

                    if (!containsWatch(oWatch))
                    {
                        throw OMErrors.OMcreate(7, this, "contractWatch");
                    }

                    OMField[] aFldId = new OMField[aiFlds.Length];

                    for (int i = 0; i < aFldId.Length; i++)
                    {
                        if (asData[i] == null)
                        {
                            aFldId[i] = new OMField(aiFlds[i]);
                        }
                        else
                        {
                            aFldId[i] = new OMField(aiFlds[i], asData[i]);
                        }
                    }

                    if (!oWatch.contractSub(aFldId))
                    {
                        throw OMErrors.OMcreate(7, this, "contractWatch");
                    }
                
                    IList oWatchList = (IList) PRO_oSubs.OMfind(aFldId);
                
                    oWatchList.Remove(oWatch);
                
                    if (oWatchList.Count == 0)
                    {
                        PRO_oSubs.OMremove(aFldId);
                    
                        if (oWatch.isActivated() &&
                            getConnectionStatus() == ZenberixChannel.CONNECTED)
                        {
                            try
                            {
                                PRO_oChannel.sendRawMsg(oWatch.buildContractedUpdateRq(aFldId));
                            }
                            catch (OMException e)
                            {
                                if (e.OMgetLastError() != 11)
                                {
                                    throw e;
                                }
                            }
                        }
                    }
                }
            }

            /// <summary> 
            /// Returns a WatchFinder for iterating over matched watches for 
            /// WatchInfo objects that were considered matches when a message was 
            /// dispatched from an external commponent. <P>
            /// If no RqInfo object is specified, the returned WatchFinder object 
            /// will iterate over all watches that are conisdered matches for any 
            /// RqInfo object for a given dispatched message. An alternative 
            /// method, the second overloaded version of 
            /// <CODE>getWatchFinder()</CODE>, is also provided which looks up a 
            /// particular RqInfo object by request name and keys.
            /// </summary>
            /// <param name="oRqInfo">Object containing query and response syntax 
            /// information for a particular type of request.
            /// </param>
            /// <param name="iType">Type of watch to match: IMAGE_ONLY, 
            /// UPDATES_ONLY or IMAGE_AND_UPDATES</param>
            /// <returns>WatchFinder object.
            /// </returns>
            /// <exception cref="OMUsageException"> when an invalid parameter is 
            /// specified.
            /// </exception>
            /// <exception cref="OMRuntimeException"> when an unexpected system 
            /// error occurs.</exception>
            public WatchFinder getWatchFinder(RqInfo oRqInfo, int iType)
            {
                if (iType != WatchCb.IMAGE_ONLY && iType != WatchCb.UPDATES_ONLY && 
                    iType != WatchCb.IMAGE_AND_UPDATES)
                {
                    throw OMErrors.OMcreate(6, this, "getWatchFinder");
                }

                if (oRqInfo != null && !PRO_oRqKeys.Contains(oRqInfo))
                {
                    throw OMErrors.OMcreate(11, this, "getWatchFinder");
                }
                
                return new WatchFinder(iType, oRqInfo);
            }
            
            /// <summary> 
            /// Returns a WatchFinder for iterating over matched watches for 
            /// WatchInfo objects that were considered matches when a message was 
            /// dispatched from an external commponent. <P>
            /// This version of the method searches for the RqInfo structure 
            /// corresponding to the sRq and aiKeys parameters specified, and 
            /// performs matching only for watches associated with that 
            /// particular RqInfo. Another way to get a WatchFinder object is to 
            /// call the first overloaded version of <CODE>getWatchFinder()
            /// </CODE>, which accepts a particular RqInfo object as a parameter.
            /// </summary>
            /// <param name="iType">Type of watch to match: IMAGE_ONLY, 
            /// UPDATES_ONLY or IMAGE_AND_UPDATES</param>
            /// <param name="sRq">Name of request for query and response syntax
            /// information for a particular type of request.</param>
            /// <param name="aiKeys">Query field array for request.</param>
            /// <returns> WatchFinder object.
            /// </returns>
            /// <exception cref="OMUsageException"> when an invalid parameter is 
            /// specified.
            /// </exception>
            /// <exception cref="OMRuntimeException"> when an unexpected system 
            /// error occurs.</exception>
            public WatchFinder getWatchFinder(int iType, System.String sRq, int[] aiKeys)
            {
                RqInfo oRq = null;

                if (iType != WatchCb.IMAGE_ONLY && iType != WatchCb.UPDATES_ONLY && 
                    iType != WatchCb.IMAGE_AND_UPDATES)
                {
                    throw OMErrors.OMcreate(6, this, "getWatchFinder");
                }

                bool bFoundRq = false;
                for (int i = 0, j = PRO_oRqKeys.Count; i < j; i++)
                {
                    oRq = (RqInfo) PRO_oRqKeys[i];

                    // The first RqInfo with the same name and identical keys in the same order is
                    // used, e.g. name "quote" with keys {1,2} does not match {2,1}.
                    if (oRq.PRO_sRqName.CompareTo(sRq) == 0 && 
                        aiKeys.Length == oRq.PRO_aiKeys.Length)
                    {
                        bool bMatchKey = true;
                        
                        for (int k = 0; k < aiKeys.Length; k++)
                        {
                            if (aiKeys[k] != oRq.PRO_aiKeys[k])
                            {
                                bMatchKey = false;
                                break;
                            }
                        }
                        
                        if (bMatchKey)
                        {
                            bFoundRq = true;
                            break;
                        }
                    }
                }

                if (!bFoundRq)
                {
                    throw OMErrors.OMcreate(11, this, "getWatchFinder");
                }
                
                return new WatchFinder(iType, oRq);
            }
            
            /// <summary>
            /// Removes a watch from the ZenberixStreamEngine.
            /// </summary>
            /// <param name="oWatch">Watch to remove.</param>
            /// <returns> void</returns>
            /// <exception cref="OMUsageException"> When an invalid parameter is 
            /// specified, an invalid message state or an invalid system state.
            /// </exception>
            /// <exception cref="OMRuntimeException"> When an unexpected system 
            /// error occurs.</exception>
            public virtual void  removeWatch(WatchInfo oWatch)
            {
                lock (this)
                {
                    if (oWatch == null)
                    {
                        throw OMErrors.OMcreate(11, this, "removeWatch");
                    }

                    if (!PRO_oWatches.Contains(oWatch))
                    {
                        throw OMErrors.OMcreate(7, this, "removeWatch");
                    }

                    // A polled watch is made async first so the poll count stays correct and the
                    // poll timer stops when it reaches zero.
                    if (PRO_oPolledWatches.Contains(oWatch))
                    {
                        setAsync(oWatch);
                    }
                    
                    PRO_oWatches.Remove(oWatch);

                    detachFilters(oWatch);

                    if (oWatch.PRO_bNotifyFlash)
                    {
                        oWatch.PRO_oFlasher.deleteObserver(PRO_oFlashHandler);
                    }

                    // Only image-type watches hold a request; its timeout is removed from the
                    // callout only if it was queued, which happens when the watch is activated and
                    // times out.
                    if (oWatch.PRO_oRequest != null)
                    {
                        if (oWatch.isActivated() && oWatch.PRO_bTimeOut)
                        {
                            try
                            {
                                PRO_oCallOut.OMdelete(oWatch.PRO_oRequest);
                            }
                            catch (OMException e)
                            {
                                if (e.OMgetLastError() != 7)
                                {
                                    throw e;
                                }
                            }
                        }

                        PRO_oWatchRqs.Remove(oWatch.PRO_oRequest.OMgetId());
                    }
                
                    // The watch is unlinked from every subscription it joined. The first copy of
                    // the watch in each list is removed, and emptied lists are dropped from
                    // PRO_oSubs.
                    if (oWatch.PRO_oKeysList != null)
                    {
                        for (int i = 0, j = oWatch.PRO_oKeysList.Count; i < j; i++)
                        {
                            OMField[] aFldId = (OMField[]) oWatch.PRO_oKeysList[i];
                            IList oWatchList;
                            if ((oWatchList = (IList) PRO_oSubs.OMfind(aFldId)) != null)
                            {
                                for (int k = 0, l = oWatchList.Count; k < l; k++)
                                {
                                    WatchInfo oWatchTemp = (WatchInfo) oWatchList[k];
                                    if (oWatchTemp == oWatch)
                                    {
                                        oWatchList.RemoveAt(k);

                                        if (oWatchList.Count == 0)
                                        {
                                            PRO_oSubs.OMremove(aFldId);
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    
                    if (oWatch.PRO_oFldsList != null)
                    {
                        for (int i = 0, j = oWatch.PRO_oFldsList.Count; i < j; i++)
                        {
                            OMField[] aFldId = (OMField[]) oWatch.PRO_oFldsList[i];
                            IList oWatchList;
                            if ((oWatchList = (IList) PRO_oSubs.OMfind(aFldId)) != null)
                            {
                                for (int k = 0, l = oWatchList.Count; k < l; k++)
                                {
                                    WatchInfo oWatchTemp = (WatchInfo) oWatchList[k];
                                    if (oWatchTemp == oWatch)
                                    {
                                        oWatchList.RemoveAt(k);

                                        if (oWatchList.Count == 0)
                                        {
                                            PRO_oSubs.OMremove(aFldId);
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                    }
                
                    PRO_lWatchesRemoved++;

                    // These flags are set so that callbacks still holding the watch see it as
                    // deleted and do not notify or flash.
                    oWatch.PRO_bDeleted = true;
                    oWatch.PRO_bEnabled = false;
                    oWatch.PRO_bNotifyFlash = false;
                    
                    if (oWatch.isActivated() &&
                        getConnectionStatus() == ZenberixChannel.CONNECTED)
                    {
                        if (oWatch.getType() == WatchCb.UPDATES_ONLY ||
                            oWatch.getType() == WatchCb.IMAGE_AND_UPDATES)
                        {
                            try
                            {
                                // The cancel is built after the subscription lists are cleaned, so
                                // it covers only keys no other watch still uses; an empty message
                                // means nothing is sent.
                                OMMessage oMsg = oWatch.buildCancelUpdatesRq(PRO_oSubs);

                                if (oMsg.OMgetMsgLen() > 0)
                                {
                                    PRO_oChannel.sendRawMsg(oMsg);
                                }
                            }
                            catch (OMException e)
                            {
                                if (e.OMgetLastError() != 11)
                                {
                                    throw e;
                                }
                            }
                        }
                    }
                }
            }
            
            /// <summary>
            /// Enables a watch.
            /// </summary>
            /// <param name="oWatch">Watch to enable.</param>
            /// <returns> void</returns>
            /// <exception cref="OMUsageException"> When an invalid parameter is 
            /// specified, an invalid message state or an invalid system state.
            /// </exception>
            /// <exception cref="OMRuntimeException"> When an unexpected system 
            /// error occurs.</exception>
            public virtual void  enableWatch(WatchInfo oWatch)
            {
                lock (this)
                {
                    if (oWatch == null)
                    {
                        throw OMErrors.OMcreate(11, this, "enableWatch");
                    }
                    
                    if (!PRO_oWatches.Contains(oWatch))
                    {
                        throw OMErrors.OMcreate(7, this, "enableWatch");
                    }

                    if (oWatch.isEnabled())
                    {
                        throw OMErrors.OMcreate(8, this, "enableWatch");
                    }
                    
                    oWatch.enable();
                }
            }
            
            /// <summary>
            /// Activates a watch.
            /// </summary>
            /// <param name="oWatch">Watch to activate.</param>
            /// <returns> void</returns>
            /// <exception cref="OMUsageException"> When an invalid parameter is 
            /// specified, an invalid message state or an invalid system state.
            /// </exception>
            /// <exception cref="OMRuntimeException"> When an unexpected system 
            /// error occurs.</exception>
            public virtual void  activateWatch(WatchInfo oWatch)
            {
                lock (this)
                {
                    OMRequest oRq = null;
                    if (oWatch == null)
                    {
                        throw OMErrors.OMcreate(11, this, "activateWatch");
                    }

                    if (!PRO_oWatches.Contains(oWatch))
                    {
                        throw OMErrors.OMcreate(7, this, "activateWatch");
                    }
                    
                    if (oWatch.isActivated())
                    {
                        throw OMErrors.OMcreate(8, this, "activateWatch");
                    }

                    // If the connection is up, send the request associated
                    // with the watch and add it to the timeout queue.
                    if (getConnectionStatus() == ZenberixChannel.CONNECTED)
                    {
                        if (oWatch.PRO_bTimeOut)
                        {
                            oRq = oWatch.getRqObj();
                            long lTimeOut = oRq.OMgetTimeOut();
                            oRq.OMstartClock();
                            PRO_oCallOut.OMinsert(oRq, oWatch, false, lTimeOut);
                        }

                        // Send the request out to the AS
                        try
                        {
                            if (oWatch.getType() == WatchCb.UPDATES_ONLY || 
                                oWatch.getType() == WatchCb.IMAGE_AND_UPDATES)
                            {
                                PRO_oChannel.sendRawMsg(oWatch.buildUpdatesRq());
                            }

                            if (oWatch.getType() == WatchCb.IMAGE_ONLY || 
                                oWatch.getType() == WatchCb.IMAGE_AND_UPDATES)
                            {
                                PRO_oChannel.sendMsg(oWatch.PRO_oRequest.OMgetRqNM());
                            }
                        }
                        catch (OMException e)
                        {
                            if (e.OMgetLastError() != 11)
                            {
                                if (oWatch.PRO_bTimeOut)
                                {
                                    // oRq is null here when the watch has no timeout, so the
                                    // delete happens only when a timeout was queued.
                                    PRO_oCallOut.OMdelete(oRq);
                                }

                                throw e;
                            }
                        }
                    }

                    // Set activated to true
                    oWatch.activate();
                }
            }

            /// <summary>
            /// Disables a watch.
            /// </summary>
            /// <param name="oWatch">Watch to disable.</param>
            /// <returns> void</returns>
            /// <exception cref="OMUsageException"> When an invalid parameter is 
            /// specified, an invalid message state or an invalid system state.
            /// </exception>
            /// <exception cref="OMRuntimeException"> When an unexpected system 
            /// error occurs.</exception>
            public virtual void  disableWatch(WatchInfo oWatch)
            {
                lock (this)
                {
                    if (oWatch == null)
                    {
                        throw OMErrors.OMcreate(11, this, "disableWatch");
                    }
                    
                    if (!PRO_oWatches.Contains(oWatch))
                    {
                        throw OMErrors.OMcreate(7, this, "disableWatch");
                    }
                    
                    if (!oWatch.isEnabled())
                    {
                        throw OMErrors.OMcreate(8, this, "disableWatch");
                    }
                    
                    oWatch.disable();
                }
            }
            
            /// <summary>
            /// Polls a watch and its notification is posted to the ZenberixStreamEngine.
            /// </summary>
            /// <param name="oWatch">Watch to poll.</param>
            /// <returns> void</returns>
            /// <exception cref="OMUsageException"> When an invalid parameter is 
            /// specified, an invalid message state or an invalid system state.
            /// </exception>
            /// <exception cref="OMRuntimeException"> When an unexpected system 
            /// error occurs.</exception>
            public void setPolled(WatchInfo oWatch)
            {
                lock (this)
                {
                    if (oWatch == null)
                    {
                        throw OMErrors.OMcreate(11, this, "setPolled");
                    }

                    if (!PRO_oWatches.Contains(oWatch))
                    {
                        throw OMErrors.OMcreate(7, this, "setPolled");
                    }

                    if (oWatch.PRO_bPolled)
                    {
                        throw OMErrors.OMcreate(8, this, "setPolled");
                    }

                    oWatch.setPolled();

                    PRO_oPolledWatches.Add(oWatch);

                    PRO_iPolledWatchCount++;

                    // The shared poll timer runs only while at least one watch is polled: it
                    // starts on the change from 0 to 1 and stops in setAsync on the change from 1
                    // to 0.
                    if (PRO_iPolledWatchCount == 1)
                    {
                        startTimer(PRO_sPollTimer);
                    }
                }
            }
            
            /// <summary>
            /// Makes a watch's notification asynchronous.
            /// </summary>
            /// <param name="oWatch">Watch to make asynchronous.</param>
            /// <returns> void</returns>
            /// <exception cref="OMUsageException"> When an invalid parameter is 
            /// specified, an invalid message state or an invalid system state.
            /// </exception>
            /// <exception cref="OMRuntimeException"> When an unexpected system 
            /// error occurs.</exception>
            public void setAsync(WatchInfo oWatch)
            {
                lock (this)
                {
                    if (oWatch == null)
                    {
                        throw OMErrors.OMcreate(11, this, "setAsync");
                    }
                    
                    if (!PRO_oWatches.Contains(oWatch))
                    {
                        throw OMErrors.OMcreate(7, this, "setAsync");
                    }
                    
                    if (!oWatch.PRO_bPolled)
                    {
                        throw OMErrors.OMcreate(8, this, "setAsync");
                    }
                    
                    oWatch.setAsync();

                    PRO_oPolledWatches.Remove(oWatch);

                    PRO_iPolledWatchCount--;

                    if (PRO_iPolledWatchCount == 0)
                    {
                        stopTimer(PRO_sPollTimer);
                    }
                }
            }
            
            /// <summary>
            /// Removes all watches from the ZenberixStreamEngine.
            /// </summary>
            /// <returns> void</returns>
            /// <exception cref="OMUsageException"> When an invalid parameter is 
            /// specified, an invalid message state or an invalid system state.
            /// </exception>
            /// <exception cref="OMRuntimeException"> When an unexpected system 
            /// error occurs.</exception>
            public virtual void  removeAllWatches()
            {
                lock (this)
                {
                    // A copy is taken because removeWatch changes PRO_oWatches while the loop
                    // runs.
                    IList oWatches = new ArrayList(PRO_oWatches);
                    for (int i = 0, j = oWatches.Count; i < j; i++)
                    {
                        removeWatch((WatchInfo) oWatches[i]);
                    }
                }
            }
            
            /// <summary>
            /// Enables all watches.
            /// </summary>
            /// <returns> void</returns>
            /// <exception cref="OMUsageException"> When an invalid parameter is 
            /// specified, an invalid message state or an invalid system state.
            /// </exception>
            /// <exception cref="OMRuntimeException"> When an unexpected system 
            /// error occurs.</exception>
            public virtual void  enableAllWatches()
            {
                lock (this)
                {
                    // A watch that is already enabled is left as it is.
                    for (int i = 0, j = PRO_oWatches.Count; i < j; i++)
                    {
                        WatchInfo oWatch = (WatchInfo) PRO_oWatches[i];

                        if (!oWatch.isEnabled())
                        {
                            enableWatch(oWatch);
                        }
                    }
                }
            }
            
            /// <summary>
            /// Disables all watches.
            /// </summary>
            /// <returns> void</returns>
            /// <exception cref="OMUsageException"> When an invalid parameter is 
            /// specified, an invalid message state or an invalid system state.
            /// </exception>
            /// <exception cref="OMRuntimeException"> When an unexpected system 
            /// error occurs.</exception>
            public virtual void  disableAllWatches()
            {
                lock (this)
                {
                    for (int i = 0, j = PRO_oWatches.Count; i < j; i++)
                    {
                        WatchInfo oWatch = (WatchInfo) PRO_oWatches[i];

                        if (oWatch.isEnabled())
                        {
                            disableWatch(oWatch);
                        }
                    }
                }
            }
            
            /// <summary>
            /// Polls all watches.
            /// </summary>
            /// <returns> void</returns>
            /// <exception cref="OMUsageException"> When an invalid parameter is 
            /// specified, an invalid message state or an invalid system state.
            /// </exception>
            /// <exception cref="OMRuntimeException"> When an unexpected system 
            /// error occurs.</exception>
            public virtual void  setAllWatchesPolled()
            {
                lock (this)
                {
                    for (int i = 0, j = PRO_oWatches.Count; i < j; i++)
                    {
                        WatchInfo oWatch = (WatchInfo) PRO_oWatches[i];

                        if (!oWatch.isPolled())
                        {
                            setPolled(oWatch);
                        }
                    }
                }
            }
            
            /// <summary>
            /// Makes notification for all watches asynchronous.
            /// </summary>
            /// <returns> void</returns>
            /// <exception cref="OMUsageException"> When an invalid parameter is 
            /// specified, an invalid message state or an invalid system state.
            /// </exception>
            /// <exception cref="OMRuntimeException"> When an unexpected system 
            /// error occurs.</exception>
            public virtual void  setAllWatchesAsync()
            {
                lock (this)
                {
                    for (int i = 0, j = PRO_oWatches.Count; i < j; i++)
                    {
                        WatchInfo oWatch = (WatchInfo) PRO_oWatches[i];

                        if (oWatch.isPolled())
                        {
                            setAsync(oWatch);
                        }
                    }
                }
            }

            /// <summary>
            /// Removes all requests from the ZenberixStreamEngine.
            /// </summary>
            /// <returns> void</returns>
            /// <exception cref="OMUsageException"> When an invalid parameter is 
            /// specified, an invalid message state or an invalid system state.
            /// </exception>
            /// <exception cref="OMRuntimeException"> When an unexpected system 
            /// error occurs.</exception>
            public virtual void  removeAllRqs()
            {
                lock (this)
                {
                    // A copy is taken because removeRq removes entries from PRO_oOtherRqs.
                    IList oRqs = new ArrayList(PRO_oOtherRqs.Values);
                    for (int i = 0, j = oRqs.Count; i < j; i++)
                    {
                        removeRq((OMRequest) oRqs[i]);
                    }
                }
            }
            
            /// <summary>
            /// Refreshes an image on a watch.
            /// </summary>
            /// <param name="oWatch">Watch whose image is to be refreshed.</param>
            /// <param name="bFlash">Indicates whether or not to turn on flashing.
            /// </param>
            /// <returns> void</returns>
            /// <exception cref="OMUsageException"> When an invalid parameter is 
            /// specified, an invalid message state or an invalid system state.
            /// </exception>
            /// <exception cref="OMRuntimeException"> When an unexpected system 
            /// error occurs.</exception>
            public virtual void  refreshImage(WatchInfo oWatch, bool bFlash)
            {
                lock (this)
                {
                    OMRequest oRq = null;
                    if (oWatch == null)
                    {
                        throw OMErrors.OMcreate(11, this, "refreshImage");
                    }

                    if (!PRO_oWatches.Contains(oWatch))
                    {
                        throw OMErrors.OMcreate(7, this, "refreshImage");
                    }

                    if (!oWatch.isActivated())
                    {
                        throw OMErrors.OMcreate(11, this, "refreshImage");
                    }
                    
                    if (getConnectionStatus() != ZenberixChannel.CONNECTED)
                    {
                        throw OMErrors.OMcreate(11, this, "refreshImage");
                    }
                    
                    if (oWatch.getType() != WatchCb.IMAGE_ONLY && 
                        oWatch.getType() != WatchCb.IMAGE_AND_UPDATES)
                    {
                        throw OMErrors.OMcreate(6, this, "refreshImage");
                    }
                    
                    // Update watch image flash setting
                    oWatch.PRO_oFlasher.deleteObserver(PRO_oFlashHandler);

                    if (bFlash)
                    {
                        oWatch.PRO_oFlasher.addObserver(PRO_oFlashHandler);
                        oWatch.enableFlash();
                    }
                    else
                    {
                        oWatch.disableFlash();
                    }
                    
                    oRq = oWatch.getRqObj();
                    long lTimeOut = oRq.OMgetTimeOut();
                    
                    // Reset the request
                    oRq.OMreset();
                    
                    // Rebuild the image message
                    oRq.OMsetRqNM(oWatch.buildImageRq());
                    
                    // Restart timer if necessary
                    if (oWatch.PRO_bTimeOut)
                    {
                        oRq.OMsetTimeOut(lTimeOut);
                        oRq.OMstartClock();

                        // Error 8 means the request is still in the callout; it is deleted and
                        // inserted again so the new deadline applies.
                        try
                        {
                            PRO_oCallOut.OMinsert(oRq, oWatch, false, lTimeOut);
                        }
                        catch (OMException e)
                        {
                            if (e.OMgetLastError() != 8)
                            {
                                throw e;
                            }

                            PRO_oCallOut.OMdelete(oRq);
                            
                            PRO_oCallOut.OMinsert(oRq, oWatch, false, lTimeOut);
                        }

                    }
                    
                    // send the request
                    PRO_oChannel.sendMsg(oRq.OMgetRqNM());
                }
            }
            
            /// <summary>
            /// Resends a request.
            /// </summary>
            /// <param name="oRq">Request to resend</param>
            /// <returns> void</returns>
            /// <exception cref="OMUsageException"> When an invalid parameter is 
            /// specified, an invalid message state or an invalid system state.
            /// </exception>
            /// <exception cref="OMRuntimeException"> When an unexpected system 
            /// error occurs.</exception>
            public virtual void  resendRq(OMRequest oRq)
            {
                lock (this)
                {
                    if (oRq == null)
                    {
                        throw OMErrors.OMcreate(11, this, "resendRq");
                    }
                    
                    RqCb oCb = (RqCb) PRO_oOtherCbs[oRq.OMgetId()];
                    if (oCb == null)
                    {
                        throw OMErrors.OMcreate(7, this, "resendRq");
                    }
                    
                    if (getConnectionStatus() != ZenberixChannel.CONNECTED)
                    {
                        throw OMErrors.OMcreate(11, this, "resendRq");
                    }
                    
                    long lTimeOut = oRq.OMgetTimeOut();
                    
                    // Reset the request
                    oRq.OMreset();
                    
                    // Restart timer if necessary
                    if (lTimeOut != 0)
                    {
                        oRq.OMstartClock();
                        oRq.OMsetTimeOut(lTimeOut);
                        
                        try
                        {
                            // When reinserted, the callback is used as the callout context, as in
                            // configureRq, not the watch.
                            PRO_oCallOut.OMinsert(oRq, oCb, false, lTimeOut);
                        }
                        catch (OMException e)
                        {
                            if (e.OMgetLastError() != 8)
                            {
                                throw e;
                            }
                            
                            PRO_oCallOut.OMdelete(oRq);
                            
                            PRO_oCallOut.OMinsert(oRq, oCb, false, lTimeOut);
                        }
                    }
                    
                    // send the request
                    PRO_oChannel.sendMsg(oRq.OMgetRqNM());
                }
            }
            
            /// <summary>
            /// Sends an arbitrary NM message.
            /// </summary>
            /// <param name="oMsg"> Message to send.</param>
            /// <returns> void</returns>
            /// <exception cref="OMUsageException"> When an invalid parameter is 
            /// specified, an invalid message state or an invalid system state.
            /// </exception>
            /// <exception cref="OMRuntimeException"> When an unexpected system 
            /// error occurs.</exception>
            public void sendMsg(OMNM oMsg)
            {
                if (getConnectionStatus() == ZenberixChannel.CONNECTED)
                {
                    PRO_oChannel.sendMsg(oMsg);
                }
                else
                {
                    throw OMErrors.OMcreate(11, this, "sendMsg");
                }
            }
            
            /// <summary>
            /// Sends an arbitrary unframed message.
            /// </summary>
            /// <param name="oMsg"> Message to send.</param>
            /// <returns> void</returns>
            /// <exception cref="OMUsageException"> When an invalid parameter is 
            /// specified, an invalid message state or an invalid system state.
            /// </exception>
            /// <exception cref="OMRuntimeException"> When an unexpected system 
            /// error occurs.</exception>
            public void sendRawMsg(OMMessage oMsg)
            {
                if (getConnectionStatus() == ZenberixChannel.CONNECTED)
                {
                    PRO_oChannel.sendRawMsg(oMsg);
                }
                else
                {
                    throw OMErrors.OMcreate(11, this, "sendRawMsg");
                }
            }

            /// <summary>
            /// Adds a user-defined timer.
            /// </summary>
            /// <param name="oCallback"> Callback for this timer.</param>
            /// <param name="lFreq"> Frequency in milliseconds with which the 
            /// callback should be invoked.</param>
            /// <param name="oContext">Context object.</param>
            /// <returns> Name of timer that was created.
            /// </returns>
            /// <exception cref="OMUsageException"> When an invalid parameter is 
            /// specified, an invalid message state or an invalid system state.
            /// </exception>
            /// <exception cref="OMRuntimeException"> When an unexpected system 
            /// error occurs.</exception>
            public string addTimer(OMTimerCallback oCallback, long lFreq, object oContext)
            {
                return PRO_oChannel.addTimer(oCallback, lFreq, oContext);
            }
            
            /// <summary>
            /// Starts the specified  timer.</summary>
            /// <param name="sTimer">Name of timer to start.</param>
            /// <returns> void</returns>
            /// <exception cref="OMUsageException"> when an invalid parameter is 
            /// specified, an invalid message state or an invalid system state.
            /// </exception>
            /// <exception cref="OMRuntimeException"> when an unexpected system 
            /// error occurs.</exception>
            public void startTimer(string sTimer)
            {
				PRO_oChannel.startTimer(sTimer);
            }

            /// <summary>
            /// Set the frequency of the specified timer.
            /// </summary>
            /// <param name="sTimer">Name of timer.</param>
            /// <param name="lFreq">Timer frequency to set.</param>
            /// <returns> void</returns>
            /// <exception cref="OMUsageException"> when an invalid parameter is 
            /// specified, an invalid message state or an invalid system state.
            /// </exception>
            /// <exception cref="OMRuntimeException"> when an unexpected system 
            /// error occurs.</exception>
            public void setTimerFreq(string sTimer, long lFreq)
            {
				PRO_oChannel.setTimerFreq(sTimer, lFreq);
            }
            
            /// <summary>
            /// Stops the specified  timer.</summary>
            /// <param name="sTimer">Name of timer to stop.</param>
            /// <returns> void</returns>
            /// <exception cref="OMUsageException"> when an invalid parameter is 
            /// specified, an invalid message state or an invalid system state.
            /// </exception>
            /// <exception cref="OMRuntimeException"> when an unexpected system 
            /// error occurs.</exception>
            public void stopTimer(string sTimer)
            {
				PRO_oChannel.stopTimer(sTimer);
            }
            
            /// <summary> 
            /// Removes the specified timer.</summary>
            /// <param name="sTimer">Name of timer to remove.</param>
            /// <returns> void</returns>
            /// <exception cref="OMUsageException"> when an invalid parameter is 
            /// specified, an invalid message state or an invalid system state.
            /// </exception>
            /// <exception cref="OMRuntimeException"> when an unexpected system 
            /// error occurs.</exception>
            public void removeTimer(string sTimer)
            {
				PRO_oChannel.removeTimer(sTimer);
            }
            
            /// <summary> 
            /// Post an event which elapses in some number of milliseconds.</summary>
            /// <param name="oCallback">Timer callback for this event.</param>
            /// <param name="lDelay">Time in milliseconds before event is 
            /// triggered</param>
            /// <param name="oContext">Context object</param>
            /// <returns> Name of event
            /// </returns>
            /// <exception cref="OMUsageException"> when an invalid parameter is 
            /// specified, an invalid message state or an invalid system state.
            /// </exception>
            /// <exception cref="OMRuntimeException"> when an unexpected system 
            /// error occurs.</exception>
            public string postEvent(OMTimerCallback oCallback, long lDelay, object oContext)
            {
				return PRO_oChannel.postEvent(oCallback, lDelay, oContext);
            }
            
            /// <summary> 
            /// Post an event which elapses in some number of milliseconds.</summary>
            /// <param name="oCallback">Timer callback for this event.</param>
            /// <param name="lDelay">Time in milliseconds before event is 
            /// triggered</param>
            /// <param name="bAsync">Determines whether callback is async</param>
            /// <param name="oContext">Context object</param>
            /// <returns> Name of event
            /// </returns>
            /// <exception cref="OMUsageException"> when an invalid parameter is 
            /// specified, an invalid message state or an invalid system state.
            /// </exception>
            /// <exception cref="OMRuntimeException"> when an unexpected system 
            /// error occurs.</exception>
            public string postEvent(OMTimerCallback oCallback, long lDelay, bool bAsync, object oContext)
            {
				return PRO_oChannel.postEvent(oCallback, lDelay, bAsync, oContext);
            }

            /// <summary>
            /// Cancels an event so it is not triggered.</summary>
            /// <param name="sEvent">Name of event to cancel</param>
            /// <returns> void</returns>
            /// <exception cref="OMUsageException"> when an invalid parameter is 
            /// specified, an invalid message state or an invalid system state.
            /// </exception>
            /// <exception cref="OMRuntimeException"> when an unexpected system 
            /// error occurs.</exception>
            public void cancelEvent(System.String sEvent)
            {
				PRO_oChannel.cancelEvent(sEvent);
            }

            /// <summary>
            /// Returns the list of current FilterInfo objects.
            /// </summary>
            /// <returns> IList
            /// </returns>
            public IList getFilterList()
            {
                return new ArrayList(PRO_oFilters);
            }
            
            /// <summary>
            /// Returns the list of current RqInfo objects.
            /// </summary>
            /// <returns> IList
            /// </returns>
            public virtual IList getRqInfoList()
            {
                return new ArrayList(PRO_oRqKeys);
            }
            
            /// <summary>
            /// Returns the list of current watch objects.
            /// </summary>
            /// <returns> IList
            /// </returns>
            public virtual IList getWatchList()
            {
                return new ArrayList(PRO_oWatches);
            }
            
            /// <summary>
            /// Returns the list of current requests.
            /// </summary>
            /// <returns> IList
            /// </returns>
            public virtual IList getRqList()
            {
                return new ArrayList(PRO_oOtherRqs.Values);
            }
            
            /// <summary>
            /// Indicates if the object is still contained in the ZenberixStreamEngine.
            /// </summary>
            /// <param name="oWatch">Watch to test.</param>
            /// <returns> true if found, false if not.</returns>
            /// <exception cref="OMUsageException"> When an invalid parameter is 
            /// specified.</exception>
            /// <exception cref="OMRuntimeException"> when an unexpected system 
            /// error occurs.</exception>
            public virtual bool containsWatch(WatchInfo oWatch)
            {
                if (oWatch == null)
                {
                    throw OMErrors.OMcreate(11, this, "containsWatch");
                }
                
                return PRO_oWatches.Contains(oWatch);
            }
            
            /// <summary>
            /// Indicates if the object is still contained in the ZenberixStreamEngine.
            /// </summary>
            /// <param name="oRq">Request to test.</param>
            /// <returns> true if found, false if not.</returns>
            /// <exception cref="OMUsageException"> When an invalid parameter is 
            /// specified.</exception>
            /// <exception cref="OMRuntimeException"> when an unexpected system 
            /// error occurs.</exception>
            public virtual bool containsRq(OMRequest oRq)
            {
                if (oRq == null)
                {
                    throw OMErrors.OMcreate(11, this, "containsRq");
                }
                
                return PRO_oOtherRqs.Contains(oRq.OMgetId());
            }

            /// <summary>
            /// Dump the subscriptions structure.
            /// </summary>
            /// <returns> void</returns>
            /// <exception cref="OMRuntimeException"> when an unexpected system 
            /// error occurs.</exception>
            public virtual void  dumpSubscriptions()
            {
                PRO_oSubs.OMdump();
            }
            
            /// <summary>
            /// Dump the subscriptions meters.
            /// </summary>
            /// <returns> void</returns>
            /// <exception cref="OMRuntimeException"> when an unexpected system
            /// error occurs.</exception>
            public virtual void dumpSubscriptionMeters()
            {
                OMSubscriptionMeters meters = PRO_oSubs.OMgetMeters();
                System.Console.Out.WriteLine("   additions : " + meters.OMgetAdditions());
                System.Console.Out.WriteLine("    removals : " + meters.OMgetRemovals());
                System.Console.Out.WriteLine("     matches : " + meters.OMgetMatches());
                System.Console.Out.WriteLine("good matches : " + meters.OMgetGoodMatches());
                System.Console.Out.WriteLine(" bad matches : " + meters.OMgetBadMatches());
            }
            
            /// <summary>
            /// Dump the callout structure.
            /// </summary>
            /// <returns> void</returns>
            /// <exception cref="OMRuntimeException"> when an unexpected system 
            /// error occurs.</exception>
            public virtual void  dumpCallOut()
            {
                if (PRO_oCallOut != null)
                {
                    PRO_oCallOut.OMdump();
                }
            }

            /// <summary>
            /// Sets a listener that will monitor connection status changes.
            /// </summary>
            /// <param name="oListener">OMConnectionListener object.</param>
            /// <returns> void</returns>
            public virtual void setConnectionListener(OMConnectionListener oListener)
            {
                PRO_oChannel.setConnectionListener(oListener);
            }
            
            /// <summary>
            /// Sets a listener for commands.
            /// </summary>
            /// <param name="oListener"> CmdCb object.</param>
            /// <returns> void</returns>
            /// <exception cref="OMRuntimeException"> when an unexpected system 
            /// error occurs.</exception>
            public virtual void setCmdListener(CmdCb oListener)
            {
                PRO_oCmdCb = oListener;
            }
            
            /// <summary>
            /// Enables heartbeat.
            /// </summary>
            /// <param name="oListener"> HeartbeatListener object.</param>
            /// <param name="lInterval"> Heartbeat interval.</param>
            /// <returns> void</returns>
            /// <exception cref="OMRuntimeException"> when an unexpected system 
            /// error occurs.</exception>
            public virtual void enableHeartbeat(HeartbeatListener oListener, long lInterval)
            {
                lock (this)
                {
                    PRO_oChannel.setHeartbeatListener(oListener);
                    PRO_oChannel.enableHeartbeat(lInterval);
                }
            }
            
            /// <summary>
            /// Disables heartbeat.
            /// </summary>
            /// <returns> void</returns>
            /// <exception cref="OMRuntimeException"> when an unexpected system 
            /// error occurs.</exception>
            public virtual void  disableHeartbeat()
            {
                lock (this)
                {
                    PRO_oChannel.disableHeartbeat();
                }
            }

            /// <summary>
            /// Sets the timeout value.
            /// </summary>
            /// <param name="lTimeOut"> Timeout value in milliseconds</param>
            /// <returns> void</returns>
            public virtual void setTimeOut(long lTimeOut)
            {
                if (lTimeOut <= 0)
                {
                    throw OMErrors.OMcreate(6, this, "setTimeOut");
                }

                PRO_lTimeOut = lTimeOut;
            }
            
            /// <summary>
            /// Sets the flash interval.
            /// </summary>
            /// <param name="lFlashInterval"> Flash interval value in millseconds.
            /// </param>
            /// <returns> void</returns>
            public virtual void setFlashInterval(long lFlashInterval)
            {
                if (lFlashInterval <= 0)
                {
                    throw OMErrors.OMcreate(6, this, "setFlashInterval");
                }
                
                PRO_lFlashInterval = lFlashInterval;
            }
            
            /// <summary>
            /// Gets the flash interval.
            /// </summary>
            /// <returns> The flash interval in milliseconds.
            /// </returns>
            public virtual long getFlashInterval()
            {
                return PRO_lFlashInterval;
            }
            
            /// <summary>
            /// Returns indication of whether quiet mode is in effect.
            /// </summary>
            /// <returns> bool</returns>
            public virtual bool inQuietMode()
            {
                return PRO_bQuietMode;
            }
            
            /// <summary>
            /// Returns whether or not watch timeouts are enabled.
            /// </summary>
            /// <returns> true if enabled, false if not.</returns>
            public virtual bool timeoutEnabled()
            {
                return PRO_bTimeOut;
            }
            
            /// <summary>
            /// Enables watch timeouts.
            /// </summary>
            /// <returns> void.</returns>
            public virtual void  enableTimeOut()
            {
                PRO_bTimeOut = true;
            }
            
            /// <summary>
            /// Disables watch timeouts.
            /// </summary>
            /// <returns> void.</returns>
            public virtual void  disableTimeOut()
            {
                PRO_bTimeOut = false;
            }

            /// <summary>
            /// Returns the ZENBERIXVerse object used by the ZenberixStreamEngine to 
            /// store objects.
            /// </summary>
            /// <returns> ZENBERIXVerse object.
            /// </returns>
            public virtual ZENBERIXVerse getZenberixVerse()
            {
                return PRO_oVerse;
            }
            
            /// <summary>
            /// Returns the ZenberixChannel used by the ZenberixStreamEngine to send and 
            /// receive messages.
            /// </summary>
            /// <returns> ZenberixChannel.
            /// </returns>
            public virtual ZenberixChannel getZenberixChannel()
            {
                return PRO_oChannel;
            }
            
            /// <summary>
            /// Stores a context object for convenience.
            /// </summary>
            /// <param name="oCaller">Any object to store.</param>
            /// <returns> void</returns>
            public virtual void  setCaller(object oCaller)
            {
                PRO_oCaller = oCaller;
            }
            
            /// <summary>
            /// Retrieves the stored caller context object.
            /// </summary>
            /// <returns>Stored object.</returns>
            public virtual object getCaller()
            {
                return PRO_oCaller;
            }

            /// <summary>
            /// Adds a device address.
            /// </summary>
            /// <param name="sDevice">Device address to add.</param>
            /// <returns> void</returns>
            /// <exception cref="OMUsageException"> when an invalid parameter is 
            /// specified, an invalid message state or an invalid system state.
            /// </exception>
            /// <exception cref="OMRuntimeException"> when an unexpected system 
            /// error occurs.</exception>
            public virtual void  addDevice(System.String sDevice)
            {
                lock (this)
                {
                    if (stopped() || !started())
                    {
                        throw OMErrors.OMcreate(11, this, "addDevice");
                    }
                    
                    PRO_oChannel.addDevice(sDevice);
                }
            }
            
            /// <summary>
            /// Removes a device address.
            /// </summary>
            /// <param name="sDevice">Device address to remove.</param>
            /// <returns> void</returns>
            /// <exception cref="OMUsageException"> when an invalid parameter is 
            /// specified, an invalid message state or an invalid system state.
            /// </exception>
            /// <exception cref="OMRuntimeException"> when an unexpected system 
            /// error occurs.</exception>
            public virtual void  removeDevice(System.String sDevice)
            {
                lock (this)
                {
                    if (stopped() || !started())
                    {
                        throw OMErrors.OMcreate(11, this, "removeDevice");
                    }
                    
                    PRO_oChannel.removeDevice(sDevice);
                }
            }
            
            /// <summary>
            /// Returns the ZenberixStreamEngine's encyclopedia.
            /// </summary>
            /// <returns> encyc object.
            /// </returns>
            public virtual OseEnc getEnc()
            {
                return PRO_oEnc;
            }
            
            /// <summary>
            /// Returns the channel sequence number attached to messages.
            /// </summary>
            /// <returns> seqnum
            /// </returns>
            public virtual long getCurSeqNum()
            {
                return PRO_lSeqNum;
            }

            /// <summary>
            /// Sets the request used to obtain watch updates.
            /// </summary>
            /// <param name="sRq">Request name</param>
            /// <returns> void</returns>
			/// <exception cref="OMUsageException"> when an invalid parameter is 
			/// specified.</exception>
            public void setUpdateRq(string sRq)
            {
                if (sRq == null) 
                {
                    throw OMErrors.OMcreate(11, this, "setUpdateRq");
                }

                PRO_sUpdateRq = sRq;
            }
            
            /// <summary>
            /// Sets the request used to cancel watch updates.
            /// </summary>
            /// <param name="sRq">Request name</param>
            /// <returns> void</returns>
			/// <exception cref="OMUsageException"> when an invalid parameter is 
			/// specified.</exception>
            public void setUpdateCancelRq(string sRq)
            {
                if (sRq == null) 
                {
                    throw OMErrors.OMcreate(11, this, "setUpdateCancelRq");
                }

                PRO_sUpdateCancelRq = sRq;
            }
            
            /// <summary>
            /// Returns the request used to obtain watch updates.
            /// </summary>
            /// <returns> Request name
            /// </returns>
            public string getUpdateRq()
            {
                return PRO_sUpdateRq;
            }
            
            /// <summary>
            /// Returns the request used to cancel watch updates.
            /// </summary>
            /// <returns> Request name
            /// </returns>
            public string getUpdateCancelRq()
            {
                return PRO_sUpdateCancelRq;
            }

            /// <summary> Add a login page.</summary>
            /// <param name="sPage">Page to add.</param>
            /// <returns> void</returns>
            /// <exception cref="OMUsageException"> when an invalid parameter 
            /// is specified, an invalid message state or an invalid system 
            /// state.</exception>
            /// <exception cref="OMRuntimeException"> when an unexpected 
            /// system error occurs.</exception>
            public void addAdminPage(System.String sPage)
            {
                lock (this)
                {
                    PRO_oChannel.addAdminPage(sPage);
                }
            }
            
            /// <summary> Replaces an old page with a new page.</summary>
            /// <param name="sOrigPage">Page to replace.</param>
            /// <param name="sNewPage">Page to replace with.</param>
            /// <returns> void</returns>
            /// <exception cref="OMUsageException"> when an invalid parameter is 
            /// specified, some attributes may not be changed because of 
            /// errors.</exception>
            /// <exception cref="OMRuntimeException"> when an unexpected system 
            /// error occurs.</exception>
            public void replaceAdminPage(System.String sOrigPage, System.String sNewPage)
            {
                lock (this)
                {
                    PRO_oChannel.replaceAdminPage(sOrigPage, sNewPage);
                }
            }
            
            /// <summary> 
            /// Sets the poll frequency.
            /// </summary>
            /// <param name="lFreq">Frequency with which polled watches' 
            /// notifications are sent</param>
            /// <returns> void</returns>
            /// <exception cref="OMUsageException"> when an invalid parameter is 
            /// specified, some attributes may not be changed because of 
            /// errors.</exception>
            /// <exception cref="OMRuntimeException"> when an unexpected system 
            /// error occurs.</exception>
            public void setPollFreq(long lFreq)
            {
                if (lFreq <= 0)
                {
                    throw OMErrors.OMcreate(6, this, "setPollFreq");
                }
                
                PRO_lPollFreq = lFreq;
                
                // This also changes the running poll timer, not just future timers.
                setTimerFreq(PRO_sPollTimer, lFreq);
            }

            /// <summary>
            /// Converts ZenberixStreamEngine to string.
            /// </summary>
            /// <returns> string
            /// </returns>
            public override string ToString()
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                System.String sState = null;
                int iWatchSize = 0;

                // When not stopped, the state shows as initialized before start() and as running
                // after it.
                if (!started() && !stopped())
                {
                    sState = "initialized";
                }
                else if (started() && !stopped())
                {
                    sState = "running";
                }
                else if (stopped())
                {
                    sState = "stopped";
                }
                else
                {
                    sState = "unknown";
                }

                if (PRO_oWatches != null)
                {
                    iWatchSize = PRO_oWatches.Count;
                }

                sb.Append("ZenberixStreamEngine["+ PRO_sName +"] (" + iWatchSize + " watches) <" + sState + ">");
                return sb.ToString();
            }

            ~ZenberixStreamEngine()
            {
                Finalizer();
            }

            
            /// <summary>Builds a register service request.</summary>
            protected internal OMNM buildRegRq(RegInfo oRegInfo)
            {
                OMNM oMsg = new OMNM();
                oMsg.OMaddData(0, "register");
                oMsg.OMaddData(0, oRegInfo.getSrvc());
                oMsg.OMaddData(10025, System.Convert.ToString(oRegInfo.getRule()));
                
                return oMsg;
            }
            
            /// <summary>
            /// Builds an unregister service request.
            /// </summary>
            protected internal OMNM buildUnregRq(RegInfo oRegInfo)
            {
                OMNM oMsg = new OMNM();
                oMsg.OMaddData(0, "unregister");
                oMsg.OMaddData(0, oRegInfo.getSrvc());
                
                return oMsg;
            }
            
            /// <summary>
            /// Builds an add hot spare request.
            /// </summary>
            protected internal OMNM buildAddHotSpareRq(string sGroup)
            {
                OMNM oMsg = new OMNM();
                oMsg.OMaddData(0, "add_hot_spare");
                oMsg.OMaddData(32756, sGroup);
                return oMsg;
            }
            
            /// <summary>
            /// Builds a remove hot spare request.
            /// </summary>
            protected internal OMNM buildRmvHotSpareRq(string sGroup)
            {
                OMNM oMsg = new OMNM();
                oMsg.OMaddData(0, "remove_hot_spare");
                oMsg.OMaddData(32756, sGroup);
                return oMsg;
            }
            
            /// <summary>
            /// Builds a unique request id string.
            /// </summary>
            protected internal string uniqueId()
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                // The id combines this engine's hash code with a process-wide sequence number,
                // e.g. "12345_7", so ids stay distinct across engines.
                sb.Append(System.Convert.ToString(GetHashCode()));
                sb.Append("_");
                sb.Append(System.Convert.ToString(OMMisc.OMnextSeqNum()));
                return sb.ToString();
            }

            /// <summary> 
            /// Finalizer method which will be called whenever a destructor is 
            /// needed.</summary>
            /// <returns> void
            /// </returns>
            protected internal virtual new void  Finalizer()
            {
                // Teardown is skipped after stop(), which has already released these resources.
                // Each step swallows its own errors so that one failure does not block the rest.
                if (!stopped())
                {
                    // An engine refused for its name stored neither the key nor an
                    // encyclopedia: those under its name are another engine's.
                    try
                    {
                        if (PRO_oVerse.OMfetchObject(PRO_sName + ":ZenberixStreamEngine") == this)
                        {
                            PRO_oVerse.OMremoveObject(PRO_sName + ":ZenberixStreamEngine");
                        }
                    }
                    catch (Exception)
                    {
                    }

                    try
                    {
                        if (PRO_oEnc != null)
                        {
                            PRO_oVerse.OMremoveEnc(PRO_sName + "_encyclopedia");
                        }
                    }
                    catch (Exception)
                    {
                    }
                    
                    try
                    {
                        PRO_oCallOut.OMclose();
                    }
                    catch (Exception)
                    {
                    }
                    
                    try
                    {
                        PRO_oChannel.clean();
                    }
                    catch (Exception)
                    {
                    }
                    
                    if (PRO_bOwn) 
                    {
                        try
                        {
                            PRO_oVerse.OMshutdown();
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }

        
            /// <summary> 
            /// Initializes the required objects for this engine. This includes 
            /// the table data structures. </summary>
            /// <param name="sAdmin">Admin to attach to, if oVerse is non-null, 
            /// this value must be null.</param>
            /// <param name="sName">Name of this OSE</param>
            /// <param name="oVerse">ZENBERIXVerse to attach to, if sAdmin is 
            /// non-null, this value must be null.</param>
            /// <param name="bSecure">Indicates secure channel</param>
            /// <param name="bSecureAdmin">Indicates secure Admin connection
            /// </param>
            /// <param name="sAdminSrvr">Name of Admin server</param>
            /// <param name="sCertFile">Name of certificate file</param>
            /// <param name="sProxyAddr">Address of proxy to tunnel through
            /// </param>
            /// <param name="sDevice">Device name.</param>
            /// <param name="bQueued">
            /// Indicates whether or not to queue messages that 
            /// could not be sent because the Zenberix Server is down.</param>
			/// <param name="iFlowControlType"> ZenberixChannel flow control mode.</param>
			/// <param name="iEncoding"> Encoding flag identify the encoding settings message</param>
			/// <param name="lMemThreshold"> The threshold size in bytes to for in memory queing.
			/// </param>
			/// <exception cref="OMUsageException"> when an invalid parameter is specified.</exception>
			/// <exception cref="OMRuntimeException"> when an unexpected system error occurs.</exception>

            protected internal virtual void  initZenberixStreamEngine(System.String sAdmin, System.String sName,
                    ZENBERIXVerse oVerse, bool bSecure, bool bSecureAdmin, System.String sAdminSrvr, System.String sCertFile,
                    System.String sProxyAddr, System.String sDevice, bool bQueued, int iFlowControlType, 
                    int iEncoding, long lMemThreshold)
            {
                // Exactly one source must be given: an admin string when no ZENBERIXVerse is passed,
                // and no admin string when one is. An empty admin string counts as absent.
                if (oVerse == null)
                {
                    if (sAdmin == null || sAdmin.Length == 0)
                    {
                        throw OMErrors.OMcreate(11, this, "initZenberixStreamEngine");
                    }
                }
                
                if (oVerse != null && sAdmin != null && sAdmin.Length > 0)
                {
                    throw OMErrors.OMcreate(6, this, "initZenberixStreamEngine");
                }
                
                if (sDevice == null || sDevice.Length == 0)
                {
                    throw OMErrors.OMcreate(11, this, "initZenberixStreamEngine");
                }
                
                if (sName == null || sName.Length == 0)
                {
                    throw OMErrors.OMcreate(11, this, "initZenberixStreamEngine");
                }

				// Only blocking and memory back-pressure flow control are accepted. Back-pressure
				// also needs a positive byte threshold, because it is passed on as the queue
				// threshold.
				switch (iFlowControlType) 
				{
					case ZenberixChannel.CHANNEL_FLOW_CONTROL_MEMORY_BACK_PRESSURE :
						if (lMemThreshold <= 0) 
						{
							throw OMErrors.OMcreate(6, this, "initZenberixStreamEngine");
						} 
						break;
					case ZenberixChannel.CHANNEL_FLOW_CONTROL_BLOCKING :
						break;											
					default:
						throw OMErrors.OMcreate(6, this, "initZenberixStreamEngine");
				}
                
                // Copies the device and name into fresh string instances so the engine keeps its
                // own values for the rest of its life.
                PRO_sDevice = new string(sDevice.ToCharArray());
                PRO_sName = new string(sName.ToCharArray());
                PRO_oSubs = new OMSubscriptions();
                PRO_oFilterSubs = new OMSubscriptions();
                PRO_oTimeOutHandler = new TimeOutHandler();
                PRO_oRqTimeOutHandler = new RqTimeOutHandler();
                PRO_oFlashHandler = new FlashHandler(this);
                PRO_oRqKeys = new ArrayList();
                PRO_oWatches = new ArrayList();
                PRO_oFilters = new ArrayList();
                PRO_oRegistrations = new Hashtable();
                PRO_oOtherCbs = new Hashtable();
                PRO_oOtherRqs = Hashtable.Synchronized(new Hashtable());
                PRO_oWatchRqs = Hashtable.Synchronized(new Hashtable());
                
                // The engine owns the verse only when it creates it here from the admin string.
                // That ownership (PRO_bOwn) decides whether stop() and Finalizer() shut the verse
                // down.
                if (oVerse == null)
                {
                    // The admin client settings are global to ZENBERIXVerseGenerator, so they must be
                    // set before create() in order to take effect.
                    if (sAdminSrvr != null) 
                    {
						ZENBERIXVerseGenerator.setAdminClnt(sAdminSrvr);
						ZENBERIXVerseGenerator.openAdminClnt(true);
						ZENBERIXVerseGenerator.encryptAdminClnt(bSecureAdmin);
                    }
                    PRO_oVerse = ZENBERIXVerseGenerator.create(sAdmin);
                    
                    PRO_bOwn = true;
                }
                else
                {
                    PRO_oVerse = oVerse;
                    
                    PRO_bOwn = false;
                }

                // Holds the ZENBERIXVerse lock across the check-then-store of the engine key, so two
                // engines with the same name on one verse cannot both pass the duplicate check.
                lock (PRO_oVerse)
                {
                    
                    System.String sKey = PRO_sName + ":ZenberixStreamEngine";
                    
                    // A second engine with the same name on the same ZENBERIXVerse is rejected with
                    // error 8; the key is only stored after every other step has
                    // succeeded.
                    if (PRO_oVerse.OMfetchObject(sKey) != null)
                    {
                        throw OMErrors.OMcreate(8, this, "initZenberixStreamEngine");
                    }

                    PRO_oEnc = new OseEnc(PRO_oVerse, PRO_sName + "_encyclopedia");
					// The callout queue is taken from the verse here and handed back with
					// OMputCallOut in stop(); the false argument is passed through as given.
					PRO_oCallOut = PRO_oVerse.OMgetCallOut(false);
					
					// package
					PRO_oEnc.OMaddPackage(OSE_PREFIX);
					addClientPages(PRO_oEnc);
					PRO_oVerse.OMaddPageEnc(PRO_oEnc);
					
					PRO_oVerse.OMsetCaller(this);
					
					// The pages and callbacks encyclopedias are shared by every engine on the
					// verse. Error 8 (already present) is tolerated so that a second engine with a
					// different name can initialise.
					OMEnc oPageEnc = PRO_oVerse.OMgetPageEnc("pages_encyclopaedia");
					try
					{
						oPageEnc.OMaddPackage(OSE_PREFIX);
					}
					catch (OMException e)
					{
						if (e.OMgetLastError() != 8)
						{
							throw e;
						}
					}
					OMEnc oCallbackEnc = PRO_oVerse.OMgetCallbackEnc("callbacks_encyclopaedia");
					try
					{
						oCallbackEnc.OMaddPackage(OSE_PREFIX);
					}
					catch (OMException e)
					{
						if (e.OMgetLastError() != 8)
						{
							throw e;
						}
					}
					addCallbacks(oCallbackEnc);
					addPages(oPageEnc);

					// ZenberixChannelGenerator is configured through static setters right before
					// createZenberixChannel; this block runs under the verse lock, so the settings are
					// applied together for this one channel.
					ZenberixChannelGenerator.setSecure(bSecure);
					ZenberixChannelGenerator.setZenberixVerse(PRO_oVerse);
					ZenberixChannelGenerator.setContext(this);
					ZenberixChannelGenerator.setQueued(bQueued);
					ZenberixChannelGenerator.setServiceCB("ose_stream_callback");
					ZenberixChannelGenerator.setFinishOpenCB("ose_finish_open_callback");
					ZenberixChannelGenerator.setStartCloseCB("ose_start_close_callback");
					ZenberixChannelGenerator.setProxyAddr(sProxyAddr);
					// The flow control type is passed to the generator only for back-pressure;
					// blocking is not set explicitly here.
					if (iFlowControlType == ZenberixChannel.CHANNEL_FLOW_CONTROL_MEMORY_BACK_PRESSURE)
					{
						ZenberixChannelGenerator.setFlowControl(iFlowControlType);
						ZenberixChannelGenerator.setQueueThreshold(lMemThreshold);
					}
					ZenberixChannelGenerator.setEncoding(iEncoding);

					if (sCertFile != null)
					{
						ZenberixChannelGenerator.setCertFile(sCertFile);
					}


					try
					{
						PRO_oChannel = ZenberixChannelGenerator.createZenberixChannel(PRO_sName, PRO_sDevice);
					}
					catch (OMException e)
					{
						// Error 8 from channel creation is reported again as this engine's own
						// error 8, with the engine as source.
						if (e.OMgetLastError() == 8)
						{
							throw OMErrors.OMcreate(8, this, "initZenberixStreamEngine");
						}
						else
						{
							throw e;
						}
					}
					
					PRO_oEnc.setChannel(PRO_oChannel);
					PRO_oEnc.setEngine(this);
					
					PRO_oChannel.setEnc(PRO_sName + "_encyclopedia");
					
					PRO_oPolledWatches = new ArrayList();
					PRO_oCompactCB = new CompactTimerCB();
					
					// The poll timer is created here but not started; setPolled starts it when the
					// first watch becomes polled.
					PRO_sPollTimer = addTimer(PRO_oCompactCB, PRO_lPollFreq, this);
					
					// Registering the engine in the verse is the last step, so a failure anywhere
					// earlier leaves no key behind to block a retry under the same name.
					PRO_oVerse.OMstoreObject(sKey, this);
					
					OMMisc.OMappendVersion("ZenberixStreamEngine", OMNESTREAMENGINE_VERSION);
                }
            }

        
            /// <summary>
            /// Cleanup/destructor section.
            /// </summary>
            /// <param name="oEx">Exception to raise.</param>
            protected internal virtual void  uninit(System.Exception oEx)
            {
                Finalizer();

                if (oEx != null)
                {
                    throw oEx;
                }
            }
            
            /// <summary>
            /// Cleans up filter lists.
            /// </summary>
            protected internal virtual void detachFilters(WatchInfo oWatch)
            {
                // Stops as soon as the watch's filter count reaches zero. Error 7 means this
                // filter was not attached to the watch.
                if (oWatch.PRO_iFilters == 0)
                {
                    return;
                }
                
                for (int i = 0, j = PRO_oFilters.Count; i < j; i++)
                {
                    FilterInfo oFilter = (FilterInfo) PRO_oFilters[i];
                    try
                    {
                        oWatch.detachFilter(oFilter);
                    }
                    catch (OMException e)
                    {
                        if (e.OMgetLastError() != 7)
                        {
                            throw e;
                        }
                    }
                    
                    if (oWatch.PRO_iFilters == 0)
                    {
                        break;
                    }
                }
            }

            
            /// <summary>
            /// Adds a mixed or update/image watch to the ZenberixStreamEngine.
            /// </summary>
            /// <param name="oRqInfo">Reference to request information structure
            /// corresponding to the key set that guides the sending and parsing 
            /// of the request and the matching of this watch.</param>
            /// <param name="asKeysIn">Corresponding key data for the request.
            /// </param>
            /// <param name="iType">Watch type (image, update or mixed).</param>
            /// <param name="oNotify">Callback to be notified when a request is 
            /// received. This should not be synchronous and message-free to avoid 
            /// extensive buffering if the receiving method is not quick
            /// enough.</param>
            /// <param name="oContext">Context object passed to watch callback.
            /// </param>
            /// <param name="bFlash">Indicates if flashing should be done.</param>
            /// <param name="lFlashInterval">Flash interval in milliseconds.
            /// </param>
            /// <param name="bTimeOut">Indicates whether or not image request 
            /// should timeout</param>
            /// <param name="lTimeOut">Image request timeout in milliseconds
            /// </param>
            /// <param name="bEnabled">Indicates if this watch is enabled.</param>
            /// <param name="bPolled">Indicates if this watch is polled.</param>
            /// <param name="bActivated">Indicates if this watch is activated.</param>
            /// <returns> WatchInfo object.
            /// </returns>
            /// <exception cref="OMUsageException"> when an invalid message state 
            /// or an invalid system state.</exception>
            /// <exception cref="OMRuntimeException"> when an unexpected system 
            /// error occurs.</exception>
            protected internal virtual WatchInfo configureWatch(RqInfo oRqInfo, System.String[] asKeysIn, int iType, WatchCb oNotify, object oContext, bool bFlash, long lFlashInterval, bool bTimeOut, long lTimeOut, bool bEnabled, bool bPolled, bool bActivated)
            {
                lock (this)
                {
                    OMRequest oRq = null;
                    WatchInfo oWatch = null;
                    OMField[] aFldId = null;
                    IList oWatchList = null;
                    
                    if (bFlash && lFlashInterval <= 0)
                    {
                        throw OMErrors.OMcreate(6, this, "addWatch");
                    }
                    
                    // The timeout is checked only when timeouts are on; when off, lTimeOut is
                    // ignored.
                    if (bTimeOut && lTimeOut <= 0)
                    {
                        throw OMErrors.OMcreate(6, this, "addWatch");
                    }
                    
                    oWatch = new WatchInfo(this, oRqInfo, asKeysIn, iType, oNotify, 
											PRO_sUpdateRq, PRO_sUpdateCancelRq, oContext, bTimeOut, bFlash, 
											lFlashInterval, bEnabled, bActivated);
                    
                    if (oWatch.getType() == WatchCb.UPDATES_ONLY || 
                        oWatch.getType() == WatchCb.IMAGE_AND_UPDATES)
                    {
                        // The first key list entry is the initial subscription for this watch's
                        // keys.
                        aFldId = (OMField[]) oWatch.PRO_oKeysList[0];

                        if ((oWatchList = (IList) PRO_oSubs.OMfind(aFldId)) == null)
                        {
                            oWatchList = new ArrayList();
                            PRO_oSubs.OMadd(aFldId, oWatchList);
                        }

                        oWatchList.Add(oWatch);
                    }

                    if (oWatch.getType() == WatchCb.IMAGE_ONLY || 
                        oWatch.getType() == WatchCb.IMAGE_AND_UPDATES)
                    {
                        oRq = new OMRequest(oWatch.buildImageRq(oRqInfo, asKeysIn), true, true, 
                                            true, uniqueId(), oWatch);
                        // The max response count is set to zero here and in configureRq; its
                        // meaning lies with OMRequest.
                        oRq.OMsetMaxRpCount(0);

                        if (oWatch.PRO_bTimeOut)
                        {
                            oRq.addObserver(PRO_oTimeOutHandler);
                            oRq.OMsetTimeOut(lTimeOut);
                            oRq.OMstartClock();
                            // A watch that is not activated gets its clock started but is not
                            // queued; activateWatch queues it later.
                            if (bActivated)
                            {
                                PRO_oCallOut.OMinsert(oRq, oWatch, false, lTimeOut);
                            }
                        }
                        
                        oWatch.PRO_oRequest = oRq;
                    }
                    PRO_oWatches.Add(oWatch);

                    if (bPolled)
                    {
                        setPolled(oWatch);
                    }
                    
                    if (oRq != null)
                    {
                        PRO_oWatchRqs[oRq.OMgetId()] = oRq;
                    }
                    
                    if (bFlash)
                    {
                        oWatch.PRO_oFlasher.addObserver(PRO_oFlashHandler);
                    }
                    
                    if (bActivated &&
                        getConnectionStatus() == ZenberixChannel.CONNECTED)
                    {
                        try
                        {
                            if (oWatch.getType() == WatchCb.UPDATES_ONLY || 
                                oWatch.getType() == WatchCb.IMAGE_AND_UPDATES)
                            {
                                // The updates request is sent only by the first watch on this key
                                // set; later watches reuse the same stream.
                                if (oWatchList.Count == 1)
                                {
                                    PRO_oChannel.sendRawMsg(oWatch.buildUpdatesRq());
                                }
                            }
                            
                            if (oWatch.getType() == WatchCb.IMAGE_ONLY || 
                                oWatch.getType() == WatchCb.IMAGE_AND_UPDATES)
                            {
                                PRO_oChannel.sendMsg(oRq.OMgetRqNM());
                            }
                        }
                        catch (OMException e)
                        {
                            if (e.OMgetLastError() != 11)
                            {
                                if (bPolled)
                                {
                                    setAsync(oWatch);
                                }

                                PRO_oWatches.Remove(oWatch);
                                
                                if (oWatch.getType() == WatchCb.UPDATES_ONLY || 
                                    oWatch.getType() == WatchCb.IMAGE_AND_UPDATES)
                                {
                                    // The watch was the last entry added to the list under this
                                    // same lock, so removing the last item undoes this add.
                                    oWatchList.RemoveAt(oWatchList.Count - 1);
                                    if (oWatchList.Count == 0)
                                    {
                                        PRO_oSubs.OMremove(aFldId);
                                    }
                                }
                                
                                if (oWatch.getType() == WatchCb.IMAGE_ONLY || 
                                    oWatch.getType() == WatchCb.IMAGE_AND_UPDATES)
                                {
                                    PRO_oWatchRqs.Remove(oRq.OMgetId());
                                    
                                    if (bActivated && oWatch.PRO_bTimeOut)
                                    {
                                        PRO_oCallOut.OMdelete(oRq);
                                    }
                                }

                                if (bFlash)
                                {
                                    oWatch.PRO_oFlasher.deleteObserver(PRO_oFlashHandler);
                                }
                                
                                throw e;
                            }
                        }
                    }
                    
                    PRO_lWatchesAdded++;
                    
                    return oWatch;
                }
            }

            
            /// <summary>
            /// Configures a request to be sent.
            /// </summary>
            /// <param name="oRqMsg">Request message to send.</param>
            /// <param name="oNotify">Callback to invoke when response is received 
            /// or timeout occurs.</param>
            /// <param name="lTimeOut">Timeout in milliseconds.</param>
            /// <param name="bStoreMsgs">Whether or not response messages should 
			/// be stored.</param>
            /// <param name="oContext">Caller's context object for convenience.
            /// </param>
            /// <returns> OMRequest
            /// </returns>
            /// <exception cref="OMUsageException"> when an invalid parameter is 
            /// specified, an invalid message state or an invalid system state.
            /// </exception>
            /// <exception cref="OMRuntimeException"> when an unexpected system 
            /// error occurs.</exception>
            protected internal virtual OMRequest configureRq(OMNM oRqMsg, RqCb oNotify, long lTimeOut, bool bStoreMsgs, object oContext)
            {
                if (oRqMsg == null || oNotify == null)
                {
                    throw OMErrors.OMcreate(11, this, "configureRq");
                }

                // A timeout of zero means no timeout: no observer and no callout entry; negative
                // values are rejected.
                if (lTimeOut < 0)
                {
                    throw OMErrors.OMcreate(6, this, "configureRq");
                }
                
                if (getConnectionStatus() != ZenberixChannel.CONNECTED)
                {
                    throw OMErrors.OMcreate(11, this, "configureRq");
                }
                
                OMRequest oRq;
                
                // The third OMRequest flag decides whether responses are stored; the other flags
                // are the same in both branches.
                if (bStoreMsgs)
                {
                    oRq = new OMRequest(oRqMsg, true, true, true, uniqueId(), oContext);
                }
                else
                {
                    oRq = new OMRequest(oRqMsg, true, false, true, uniqueId(), oContext);
                }
                
                oRq.OMsetMaxRpCount(0);

                if (lTimeOut > 0)
                {
                    oRq.addObserver(PRO_oRqTimeOutHandler);
                    oRq.OMsetTimeOut(lTimeOut);
                    oRq.OMstartClock();
                    PRO_oCallOut.OMinsert(oRq, oNotify, false, lTimeOut);
                }
                
                // The request is registered before sending so a fast response can find it; if the
                // send fails, all three registrations are undone.
                PRO_oOtherRqs[oRq.OMgetId()] = oRq;
                PRO_oOtherCbs[oRq.OMgetId()] = oNotify;
                
                try
                {
                    PRO_oChannel.sendMsg(oRq.OMgetRqNM());
                }
                catch (OMException e)
                {
                    PRO_oOtherRqs.Remove(oRq.OMgetId());
                    PRO_oOtherCbs.Remove(oRq.OMgetId());
                    if (lTimeOut > 0)
                    {
                        PRO_oCallOut.OMdelete(oRq);
                    }
                    throw e;
                }
                
                PRO_lRequestsAdded++;
                
                return oRq;
            }
            
            /// <summary>
            /// Adds callbacks for this ZenberixStreamEngine.
            /// </summary>
            /// <param name="oCallbackEnc">Callback encyclopedia to add callbacks 
            /// to.</param>
            protected internal virtual void  addCallbacks(OMEnc oCallbackEnc)
            {
                addIfAbsent(oCallbackEnc, "ose_finish_open_callback");
                addIfAbsent(oCallbackEnc, "ose_start_close_callback");
                addIfAbsent(oCallbackEnc, "ose_stream_callback");
            }
            
            /// <summary>
            /// Adds pages for this agent.
            /// </summary>
            /// <param name="oEnc">Encyclopedia agent.</param>
            protected internal virtual void  addClientPages(OseEnc oEnc)
            {
				try
				{
					oEnc.OMaddPageRef("enable_quiet_mode", "enable_quiet_mode", "Input is not required", 0, false);
				}
				catch (OMException e)
				{
					throw OMErrors.OMappend(e, 1011, this, "addClientPages");
				}
				try
				{
					oEnc.OMaddPageRef("disable_quiet_mode", "disable_quiet_mode", "Input is not required", 0, false);
				}
				catch (OMException e)
				{
					throw OMErrors.OMappend(e, 1011, this, "addClientPages");
				}
            }
            
            /// <summary>
            /// Adds pages for this ZenberixStreamEngine.
            /// </summary>
            /// <param name="oPageEnc">Page encyclopedia to add pages to.</param>
            protected internal virtual void  addPages(OMEnc oPageEnc)
            {
                addIfAbsent(oPageEnc, "display_streamengine_info");
                addIfAbsent(oPageEnc, "display_request_key_info");
                addIfAbsent(oPageEnc, "display_filter_info");
                addIfAbsent(oPageEnc, "display_watch_info");
                addIfAbsent(oPageEnc, "display_watch_meters");
                addIfAbsent(oPageEnc, "reset_watch_meters");
                addIfAbsent(oPageEnc, "set_watch_polled");
                addIfAbsent(oPageEnc, "set_watch_async");
                addIfAbsent(oPageEnc, "set_all_watches_polled");
                addIfAbsent(oPageEnc, "set_all_watches_async");
                addIfAbsent(oPageEnc, "display_request_info");
                addIfAbsent(oPageEnc, "display_callout_info");
                addIfAbsent(oPageEnc, "enable_watch");
                addIfAbsent(oPageEnc, "disable_watch");
                addIfAbsent(oPageEnc, "enable_all_watches");
                addIfAbsent(oPageEnc, "disable_all_watches");
                addIfAbsent(oPageEnc, "activate_watch");
                addIfAbsent(oPageEnc, "activate_all_watches");
            }
            
            /// <summary> Adds a ref to the agent's encyclopedia if it is not 
            /// already present</summary>
            /// <param name="oEnc">The agent's encyclopedia.</param>
            /// <param name="sLexRef">Reference to add.</param>
            protected internal void  addIfAbsent(OMEnc oEnc, System.String sLexRef)
            {
                try
                {
                    oEnc.OMaddPageRef(sLexRef);
                }
                catch (OMException e)
                {
                    // Error 8 (already present) is expected when several engines share the
                    // encyclopedia, and it is ignored.
                    if (e.OMgetLastError() != 8)
                    {
                        throw e;
                    }
                }
            }

            
            /// <summary>
            /// The state flags use their own lock so that they can be read without taking the
            /// engine lock, as ToString and the finalizer do.
            /// </summary>
            protected internal bool started()
            {
                lock (PRO_oStateLock)
                {
                    return PRO_bStarted;
                }
            }
            
            protected internal bool stopped()
            {
                lock (PRO_oStateLock)
                {
                    return PRO_bStopped;
                }
            }
            
            protected internal bool cleaned()
            {
                lock (PRO_oStateLock)
                {
                    return PRO_bCleaned;
                }
            }
            
            protected internal void setStarted(bool bState)
            {
                lock (PRO_oStateLock)
                {
                    PRO_bStarted = bState;
                }
            }
            
            protected internal void setStopped(bool bState)
            {
                lock (PRO_oStateLock)
                {
                    PRO_bStopped = bState;
                }
            }
            
            protected internal void setCleaned(bool bState)
            {
                lock (PRO_oStateLock)
                {
                    PRO_bCleaned = bState;
                }
            }
    }
}
