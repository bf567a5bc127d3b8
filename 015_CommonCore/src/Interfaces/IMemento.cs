using System.Runtime.CompilerServices;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// Тут учтено то, что память по-любому выделяется. Вопрос тольько в том, где
    /// Якобы, работа с памятью будет более оптимизированной, если делать класс с сохранением какой-либо операции, 
    /// а не снэпшотом - копией всех данных объекта
    /// Предполагается, что состояния должны делаться операциями CopyFrom
    /// </summary>
    public interface IMemento
    {
        /// <summary>
        /// Returns the stored data as T; T has to match the type the memento was made with.
        /// </summary>
        T GetData<T>();
    }

    /// <summary>
    /// Builds DTOs and mementos from models.
    /// </summary>
    public interface IMementoFactory
    {
        T GetDTO<T, U>(U model);

        IMemento<T> GetMemento<T>(T dto);

        /// <summary>
        /// The property name comes from the calling member by default, so call it from within the
        /// property setter.
        /// </summary>
        IMemento<T> GetMemento<T, U>(U model, object newValue, [CallerMemberName] string propertyName = "");
    }

    public interface IMemento<T> : IMemento
    {
        T GetData();

        void SetData(T data);
    }
}
