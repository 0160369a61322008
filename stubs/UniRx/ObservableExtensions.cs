// Stand-in for UniRx's ObservableExtensions: Subscribe with delegates.
using System;

namespace UniRx
{
    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError, Action onCompleted)
        {
            return source.Subscribe(new DelegateObserver<T>(onNext, onError, onCompleted));
        }

        /// <summary>
        /// Keeps passing calls on after OnError or OnCompleted, whereas UniRx's Subscribe observer
        /// ignores them once the sequence ends.
        /// </summary>
        private class DelegateObserver<T> : IObserver<T>
        {
            private readonly Action<T> onNext;
            private readonly Action<Exception> onError;
            private readonly Action onCompleted;

            public DelegateObserver(Action<T> onNext, Action<Exception> onError, Action onCompleted)
            {
                this.onNext = onNext;
                this.onError = onError;
                this.onCompleted = onCompleted;
            }

            public void OnNext(T value)
            {
                onNext(value);
            }

            public void OnError(Exception error)
            {
                onError(error);
            }

            public void OnCompleted()
            {
                onCompleted();
            }
        }
    }
}
