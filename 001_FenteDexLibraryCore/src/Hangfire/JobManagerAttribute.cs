/*
 * Hangfire filter that blocks creating a job of a given kind while another tracked job of that
 * kind is unfinished. It tracks job ids in a storage set named after jobType. OnStateApplied adds
 * an id when a job gets its first state and removes it once a final state is applied. OnCreating
 * reads that set and cancels the new job while any tracked job is neither Failed nor Succeeded.
 */
using Hangfire.Client;
using Hangfire.Common;
using Hangfire.Server;
using Hangfire.States;
using Hangfire.Storage;
using System;
using System.Linq;

namespace FenteDex.Library.Hangfire
{
    public class JobManagerAttribute : JobFilterAttribute, IElectStateFilter, IApplyStateFilter, IClientFilter, IServerFilter
    {
        private readonly string jobType;

        public JobManagerAttribute(string jobtype)
        {
            jobType = jobtype;
        }

        public void OnCreated(CreatedContext filterContext)
        {
            Console.WriteLine("OnCreated");
        }

        public void OnCreating(CreatingContext filterContext)
        {
            // GetAllItemsFromSet is only available on JobStorageConnection, so a connection of any
            // other type makes this cast throw.
            foreach (var jobId in ((JobStorageConnection)filterContext.Connection).GetAllItemsFromSet(jobType))
            {
                var jobData = filterContext.Connection.GetJobData(jobId);
                if (jobData != null)
                {
                    // The |= keeps the job cancelled once any tracked job is unfinished. A tracked
                    // id whose job data no longer exists is ignored.
                    filterContext.Canceled |= jobData.State != "Failed" && jobData.State != "Succeeded";
                }
            }
        }

        public void OnPerformed(PerformedContext filterContext)
        {
        }

        public void OnPerforming(PerformingContext filterContext)
        {
            if (jobType == "SIS_UPD")
            {
                return;
            }
            var jobStorageConnection = (JobStorageConnection)filterContext.Connection;

            var processidjobbatch = jobStorageConnection.GetAllItemsFromSet(jobType).FirstOrDefault();
            var processidsisupdate = jobStorageConnection.GetAllItemsFromSet("SIS_UPD").FirstOrDefault();
            if (!string.IsNullOrEmpty(processidjobbatch) && !string.IsNullOrEmpty(processidsisupdate))
            {
                filterContext.Connection.GetJobData(processidjobbatch);
                filterContext.Connection.GetJobData(processidsisupdate);
            }

        }

        public void OnStateApplied(ApplyStateContext context, IWriteOnlyTransaction transaction)
        {
            // An empty old state means the job was just created, so its id joins the set. Later it
            // is removed only on a final state such as Succeeded or Deleted. Failed is not final
            // in Hangfire, so failed jobs stay in the set, which is why OnCreating skips them by
            // state.
            if (string.IsNullOrEmpty(context.OldStateName))
            {
                transaction.AddToSet(jobType, context.BackgroundJob.Id);
            }
            else
            {
                if (context.NewState.IsFinal)
                    transaction.RemoveFromSet(jobType, context.BackgroundJob.Id);
            }
        }

        public void OnStateElection(ElectStateContext context)
        {
        }

        public void OnStateUnapplied(ApplyStateContext context, IWriteOnlyTransaction transaction)
        {
        }

    }
}
