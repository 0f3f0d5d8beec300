/*
 * Creates a Windows performance counter category for the socket server and keeps three writable
 * counters in it: connected users, incoming messages and outgoing messages. The constructor first
 * creates the category and its counter definitions if the category is absent, and then opens one
 * writable instance per counter. If creating the category throws, ConstructorError_fl is set and
 * the increment, decrement and reset methods then do nothing. Reset methods zero a counter and
 * reopen its instance. functionCheck can be called periodically to probe the category and report
 * any exception through OnWriteErrorEvent.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Net.Sockets;
using Sessions;

namespace de.obtatra.groupchat.socketserver
{
    /// <summary>
    /// Maintains the socket server's performance counters.
    /// 
    /// View these values at your server via Control Panel-> Performance Monitor.
    /// 
    /// Add ObtaTra DMSocketServer performance monitor.
    /// </summary>
    public class PerfCounter
    {
        /// <summary>
        /// Raised only from functionCheck, and only when probing the category throws; with no
        /// subscriber the error is dropped.
        /// </summary>
        public event PerfCounter.WriteErrorEvent OnWriteErrorEvent;

        public delegate void ErrorClass(string strUsername, string strSocketHash);

        //So we can notify the Windows Event Viewer if there is an exception in the server.
        public delegate void WriteErrorEvent(string strErrCode, string strErrDesc, string strException, WriteError.Delivery delType);

        //Set up our performance counters.
        private System.Diagnostics.PerformanceCounter perf_ConnectedUsers;
        private System.Diagnostics.PerformanceCounter perf_IncomingMessages;
        /// <summary>
        /// Assigned only in the constructor, so once it is true it stays true for this instance.
        /// </summary>
        private bool ConstructorError_fl;
        private System.Diagnostics.PerformanceCounter perf_OutgoingMessages;

        /// <summary>
        /// Calls Increment once per unit, so a count of 3 raises the raw value by 3, and a count of
        /// zero or less changes nothing.
        /// </summary>
        public void incConnectedUsers(int intCount)
        {
            if (ConstructorError_fl == false)
            {
                for (int i = 0; i < intCount; i++)
                {
                    perf_ConnectedUsers.Increment();
                }
            }
        }

        /// <summary>
        /// Mirrors incConnectedUsers with Decrement; a count of zero or less leaves the value
        /// unchanged.
        /// </summary>
        public void decConnectedUsers(int intCount)
        {
            if (ConstructorError_fl == false)
            {
                for (int i = 0; i < intCount; i++)
                {
                    perf_ConnectedUsers.Decrement();
                }
            }
        }

        public void resetConnectedUsers()
        {
            if (ConstructorError_fl == false)
            {
                // Clears the stored value first, then releases this instance and opens a fresh
                // writable one on the same counter.
                perf_ConnectedUsers.RawValue = 0;
                perf_ConnectedUsers.Dispose();
                perf_ConnectedUsers_init();
            }
        }

        //Connected Users
        private void perf_ConnectedUsers_init()
        {
            if (ConstructorError_fl == false)
            {
                // ReadOnly must be false because a read-only instance cannot be incremented or
                // have RawValue assigned.
                perf_ConnectedUsers = new PerformanceCounter();
                perf_ConnectedUsers.CategoryName = Strings.CategoryName();
                perf_ConnectedUsers.CounterName = Strings.ConnectedUsersCounterName();
                perf_ConnectedUsers.MachineName = Strings.MachineName();
                perf_ConnectedUsers.ReadOnly = false;
            }
        }

        /// <summary>
        /// Adds the definition when the category is missing, or when it exists but lacks this
        /// counter, so no name is added twice.
        /// </summary>
        private void perf_ConnectedUsers_constructCounter(CounterCreationDataCollection counters)
        {
            if ((PerformanceCounterCategory.Exists(Strings.CategoryName()) == true &&
                  PerformanceCounterCategory.CounterExists(Strings.ConnectedUsersCounterName(),
                   Strings.CategoryName(), Strings.MachineName()) == false)
                 || PerformanceCounterCategory.Exists(Strings.CategoryName()) == false)
            {
                CounterCreationData connectedUsers = new CounterCreationData();
                connectedUsers.CounterName = Strings.ConnectedUsersCounterName();
                connectedUsers.CounterHelp = Strings.ConnectedUsersCounterHelp();
                // NumberOfItems32 shows the current raw value, which suits a count that goes up
                // and down as users connect and leave.
                connectedUsers.CounterType = System.Diagnostics.PerformanceCounterType.NumberOfItems32;
                counters.Add(connectedUsers);
            }
        }

        //Incoming Messages
        public void incIncomingMessages(int intCount)
        {
            // A count of zero or less makes no Increment call.
            if (ConstructorError_fl == false)
            {
                for (int i = 0; i < intCount; i++)
                {
                    perf_IncomingMessages.Increment();
                }
            }
        }

        /// <summary>
        /// The value is zeroed while the old instance is still open, because a disposed instance
        /// can no longer be written.
        /// </summary>
        public void resetIncomingMessages()
        {
            if (ConstructorError_fl == false)
            {
                perf_IncomingMessages.RawValue = 0;
                perf_IncomingMessages.Dispose();
                perf_IncomingMessages_reinit();
            }

        }

        private void perf_IncomingMessages_reinit()
        {
            if (ConstructorError_fl == false)
            {
                perf_IncomingMessages = new PerformanceCounter();
                perf_IncomingMessages.CategoryName = Strings.CategoryName();
                perf_IncomingMessages.CounterName = Strings.IncomingMessagesCounterName();
                perf_IncomingMessages.MachineName = Strings.MachineName();
                perf_IncomingMessages.ReadOnly = false;
            }
        }

        private void perf_IncomingMessages_constructCounter(CounterCreationDataCollection counters)
        {
            if (ConstructorError_fl == false)
            {
                if ((PerformanceCounterCategory.Exists(Strings.CategoryName()) == true &&
                      PerformanceCounterCategory.CounterExists(Strings.IncomingMessagesCounterName(),
                       Strings.CategoryName(), Strings.MachineName()) == false)
                     || PerformanceCounterCategory.Exists(Strings.CategoryName()) == false)
                {
                    CounterCreationData incomingMessages = new CounterCreationData();
                    incomingMessages.CounterName = Strings.IncomingMessagesCounterName();
                    incomingMessages.CounterHelp = Strings.IncomingMessagesCounterHelp();
                    // For RateOfCountsPerSecond32 the monitor shows the change between two samples
                    // divided by the seconds between them, so 50 increments over 5 seconds shows
                    // 10.
                    incomingMessages.CounterType = System.Diagnostics.PerformanceCounterType.RateOfCountsPerSecond32;
                    counters.Add(incomingMessages);
                }
            }
        }

        //Outgoing Messages
        public void incOutgoingMessages(int intCount)
        {
            if (ConstructorError_fl == false)
            {
                for (int i = 0; i < intCount; i++)
                {
                    perf_OutgoingMessages.Increment();
                }
            }
        }

        public void resetOutgoingMessages()
        {
            if (ConstructorError_fl == false)
            {
                perf_OutgoingMessages.RawValue = 0;
                perf_OutgoingMessages.Dispose();
                perf_OutgoingMessages_reinit();
            }
        }

        /// <summary>
        /// Has no flag check of its own; the constructor and resetOutgoingMessages both check the
        /// flag before calling it.
        /// </summary>
        private void perf_OutgoingMessages_reinit()
        {
            perf_OutgoingMessages = new PerformanceCounter();
            perf_OutgoingMessages.CategoryName = Strings.CategoryName();
            perf_OutgoingMessages.CounterName = Strings.OutgoingMessagesCounterName();
            perf_OutgoingMessages.MachineName = Strings.MachineName();
            perf_OutgoingMessages.ReadOnly = false;
        }

        /// <summary>
        /// Uses the same existence test as the other two definitions, so a counter already in the
        /// category is not added again.
        /// </summary>
        private void perf_OutgoingMessages_constructCounter(CounterCreationDataCollection counters)
        {
            if ((PerformanceCounterCategory.Exists(Strings.CategoryName()) == true &&
                  PerformanceCounterCategory.CounterExists(Strings.OutgoingMessagesCounterName(),
                   Strings.CategoryName(), Strings.MachineName()) == false)
                 || PerformanceCounterCategory.Exists(Strings.CategoryName()) == false)
            {
                CounterCreationData outgoingMessages = new CounterCreationData();
                outgoingMessages.CounterName = Strings.OutgoingMessagesCounterName();
                outgoingMessages.CounterHelp = Strings.OutgoingMessagesCounterHelp();
                outgoingMessages.CounterType = System.Diagnostics.PerformanceCounterType.RateOfCountsPerSecond32;
                counters.Add(outgoingMessages);
            }
        }

        /// <summary>
        /// Acts only when the category does not exist, so an existing category is left as it is and
        /// none of its missing counters are added.
        /// </summary>
        private void CreateDMSocketServerCategoryAndCounters(CounterCreationDataCollection counters)
        {
            if (ConstructorError_fl == false && !PerformanceCounterCategory.Exists(Strings.CategoryName()))
            {
                // The collection must be filled before Create, because the category is created
                // with exactly the definitions it holds at that moment.
                perf_ConstructCounters(counters);
                PerformanceCounterCategory.Create(Strings.CategoryName(),
                   Strings.CategoryHelp(),
                   counters);
            }
        }

        /// <summary>
        /// The three builders share one collection, and each adds at most one definition to it.
        /// </summary>
        private void perf_ConstructCounters(CounterCreationDataCollection counters)
        {
            if (!ConstructorError_fl)
            {
                perf_ConnectedUsers_constructCounter(counters);
                perf_IncomingMessages_constructCounter(counters);
                perf_OutgoingMessages_constructCounter(counters);
            }
        }

        /// <summary>
        /// One consequence of the asynchronicity of the performance counter functionality with the socket server
        /// application, is that an error in the socket application's performance counters may not
        /// be noticed until long after it has been loaded. 
        /// Checks the performance counter category and reports any error through OnWriteErrorEvent.
        /// Call this function periodically.
        /// </summary>
        public void functionCheck()
        {
            try
            {
                // The return value is discarded. The call only matters for whether it throws,
                // which shows that the counter subsystem cannot be reached.
                PerformanceCounterCategory.Exists(Strings.CategoryName());
            }
            catch (Exception ex)
            {
                // Copying the event to a local first means a handler removed between the null
                // check and the call cannot cause a null invocation.
                PerfCounter.WriteErrorEvent objWriteErrorEvent = OnWriteErrorEvent;
                if (objWriteErrorEvent != null)
                {
                    objWriteErrorEvent(
                        Strings.PerformanceCounterErrorCode(),
                        Strings.PerformanceCounterErrorDescription(),
                        ex.Message,
                        WriteError.Delivery.EventLog);
                }
            }
        }


        public PerfCounter()
        {
            ConstructorError_fl = false;
            // The collection starts empty and is filled only if the category has to be created.
            CounterCreationDataCollection counters = new CounterCreationDataCollection();
            try
            {
                // Any exception from the existence checks or from Create is caught below, so a
                // failure never stops the server from starting.
                CreateDMSocketServerCategoryAndCounters(counters);
                ConstructorError_fl = false;


            }
            catch (Exception)
            {
                // From here on every counter method is a no-op, and the counter fields stay null.
                ConstructorError_fl = true;

            }

            // Counter instances are opened only after the category is known to exist, because
            // opening them needs the category and counter names to be registered.
            if (ConstructorError_fl == false)
            {
                perf_ConnectedUsers_init();
                perf_IncomingMessages_reinit();

                perf_OutgoingMessages_reinit();
            }


        }


        //Finalizer
        ~PerfCounter()
        {
        }




    }
}
