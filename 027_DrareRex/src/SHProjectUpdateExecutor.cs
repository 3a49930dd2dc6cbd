namespace DrareRex
{
    /// <summary>
    /// One model-upgrade step, named by the plug-in version that brought it. The code base holds no
    /// data change for the versions listed (2.0, 3.0), so each step has nothing to convert and succeeds.
    /// </summary>
    public class SHProjectUpdateExecutor
    {
        public SHProjectUpdateExecutor(string version)
        {
            Version = version;
        }

        public string Version { get; }

        public virtual bool Update()
        {
            return true;
        }
    }

    class SH_2_0_UpdateExecuter : SHProjectUpdateExecutor
    {
        public SH_2_0_UpdateExecuter(string version) : base(version) { }
    }

    class SH_3_0_UpdateExecuter : SHProjectUpdateExecutor
    {
        public SH_3_0_UpdateExecuter(string version) : base(version) { }
    }

    /// <summary>Runs the upgrade steps of SHProjectUpdateExecutorList in order on the open model.</summary>
    public class SHProjectVersionManager
    {
        public bool DoUpdate()
        {
            using (SHProjectUpdateExecutorList list = new SHProjectUpdateExecutorList())
            {
                foreach (SHProjectUpdateExecutor executor in list.GetExecutorList())
                {
                    if (!executor.Update())
                        return false;
                }
            }
            return true;
        }
    }
}
