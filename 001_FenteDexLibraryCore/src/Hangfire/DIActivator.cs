/*
 * Lets Hangfire create job instances by resolving them from the application's IServiceProvider.
 */
using Hangfire;
using System;

namespace FenteDex.Library.Hangfire
{
    public class DIActivator : JobActivator
    {
        private readonly IServiceProvider _serviceProvider;

        public DIActivator(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        public override object ActivateJob(Type type)
        {
            // GetService returns null when the type is not registered.
            return _serviceProvider.GetService(type);
        }
    }
}
