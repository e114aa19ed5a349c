using System;

namespace NorveBex.Util
{
    /// <summary>
    /// <c>GenericAttribute</c> と共に使用し、
    /// 列挙型（Enum）のメンバ名、及び値を保持するクラスです。
    /// </summary>
    /// <typeparam name="T">列挙型の派生クラスを指定します。</typeparam>
    public class ObservableEnum<T> where T : Enum
    {
        /// <summary>
        /// Pairs an enum value with the text shown for it.
        /// </summary>
        public ObservableEnum(T value, string displayName)
        {
            Value = value;
            DisplayName = displayName;
        }

        public T Value { get; private set; }

        public string DisplayName { get; private set; }
    }
}
