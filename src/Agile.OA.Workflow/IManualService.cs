/*
 * Declares six events a host raises to resume waiting manual activities; ExternalDataExchange lets
 * the runtime's data exchange service subscribe to them.
 */
using System;
using System.Workflow.Activities;
namespace Agile.OA.Workflow
{
    [ExternalDataExchange()]
    public interface IManualService
    {
        event EventHandler<ExternalDataEventArgs> Waiting1;
        event EventHandler<ExternalDataEventArgs> Waiting2;
        event EventHandler<ExternalDataEventArgs> Waiting3;
        event EventHandler<ExternalDataEventArgs> Waiting4;
        event EventHandler<ExternalDataEventArgs> Waiting5;
        event EventHandler<ExternalDataEventArgs> Waiting6;
    }
}
