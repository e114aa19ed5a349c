namespace Elnolin.Sdk.Burning.BurnApi
{
    using System.Collections.Specialized;
    using Ellemex.Framework.Burn.BurnAPIModel;
    using Ellemex.Framework.Burn.ViewModel;

    /// <summary>
    /// The hub's burn engine: one burn model (the optical recorders of this machine and their
    /// actions) and the engine view over it, made on first use on the thread that asks (the UI
    /// thread).
    /// </summary>
    public static class BurnApi
    {
        private static IBurnModel model;

        private static BurnEngine engine;

        public static IBurnModel Model
        {
            get
            {
                if (model == null)
                {
                    model = new BurnAPIBurnModel();
                }

                return model;
            }
        }

        public static BurnEngine Engine
        {
            get
            {
                if (engine == null)
                {
                    engine = new BurnEngine(Model);
                }

                return engine;
            }
        }

        /// <summary>
        /// Raised when recorders arrive or leave (the model's device list changes).
        /// </summary>
        public static event NotifyCollectionChangedEventHandler DevicesCollectionChanged
        {
            add { Model.OpticalDevicesProvider.CollectionChanged += value; }
            remove { Model.OpticalDevicesProvider.CollectionChanged -= value; }
        }
    }
}
