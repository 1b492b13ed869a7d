/*
 * Asks the server, through "experiments/GetExperimentGroupForNewInstall" on the WWWFactory
 * singleton, for the ExperimentGroup of a given installation id.
 */
using System;
using Think.Data.Exceptions;
using Think.Data.Models;
using P31RestKit;
using System.Threading.Tasks;

public class ExperimentProxy
{
    private static string CONTROLLER = "experiments/";

    public static Task<ExperimentGroup> GetExperimentGroupForNewInstall(Guid installationId)
    {
        return Singleton<WWWFactory>.Instance.Invoke<ExperimentGroup>(CONTROLLER + "GetExperimentGroupForNewInstall", "installationId", installationId);
    }
}
