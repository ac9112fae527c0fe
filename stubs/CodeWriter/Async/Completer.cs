// Stand-in for CodeWriter.Async's Completer and Completer<T> (plain replacement: the writing side
// of a Future). Only the first Complete counts; later calls are harmless.
namespace CodeWriter.Async
{
    public class Completer
    {
        private readonly Future m_future = new Future();

        public Future future
        {
            get { return m_future; }
        }

        public void Complete()
        {
            m_future.Succeed();
        }
    }

    public class Completer<T>
    {
        private readonly Future<T> m_future = new Future<T>();

        public Future<T> future
        {
            get { return m_future; }
        }

        public void Complete(T value)
        {
            m_future.SetResult(value);
        }
    }
}
