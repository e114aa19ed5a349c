namespace BIUCore.Migration
{
    /// <summary>
    /// A job or backup file of the old backup engine, opened through the engine's job data.
    /// </summary>
    public class MigratedJob
    {
        internal MigratedJob(object jobData)
        {
            JobData = jobData;
        }

        /// <summary>The engine's job data of the opened file; its properties are read by id.</summary>
        public dynamic JobData { get; private set; }
    }
}
