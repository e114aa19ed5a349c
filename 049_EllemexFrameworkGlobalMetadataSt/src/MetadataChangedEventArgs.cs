namespace Ellemex.Framework.GlobalMetadataStore
{
#region Usings
using System.Data.SQLite;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmBasics.Selector;
using Ellemex.Framework.SmmContracts;
#endregion
/// <summary>
/// Кастомный перехватчик событий об изменении метаданных. Нужен для хранения информации об изменениях
/// </summary>
    internal class MetadataChangedEventArgs : IMetadataChangedEventArgs
    {
        #region Constructor
        /// <summary>
        /// Конструктор, который создает событие об изменении метаданных. 
        /// Его главная задача сохранить информацию об изменениях диапозоне
        /// </summary>
        /// <param name="changeIndexStart">Начальный индекс измененного периода</param>
        /// <param name="changeIndexEnd">Конечный индекс измененного периода</param>
        public MetadataChangedEventArgs(long changeIndexStart, long changeIndexEnd)
        {
            // Both bounds are stored exactly as passed, with no check that start is less than or
            // equal to end. A listener that needs a well-formed range must order or validate the
            // two values itself.
            this.ChangeMetadataIndexStart = changeIndexStart;
            // The setters are private and only this constructor assigns them. The range therefore
            // stays fixed after the event is created, so every listener sees the same span.
            this.ChangeMetadataIndexEnd = changeIndexEnd;
        }
        #endregion Constructor

        #region Properties
        /// <summary>
        /// Начальный индекс первого измененного реестра
        /// </summary>
        public long ChangeMetadataIndexStart { get; private set; }
        /// <summary>
        /// Конечный индекс первого измененного реестра
        /// </summary>
        public long ChangeMetadataIndexEnd { get; private set; }
        #endregion Properties
    }
}
