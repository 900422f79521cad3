/*
 * Static switchboard that gives each model type one shared repository. It is a REST repository by
 * default, or a substitute installed through Instance, SetMock or ResetMock. Callers reach it as
 * EvmevoRepository<T>.Instance. The instance methods here only forward to whatever repository is
 * currently stored, passing the same callbacks and session flag.
 */
using System.Collections.Generic;

namespace RenveDex.Models.Repositories
{
    public class EvmevoRepository<T> : IEvmevoRepository<T>
        where T : EvmevoModel
    {
        /// <summary>
        /// Static fields in a generic class are separate per closed type, so
        /// EvmevoRepository&lt;Invite&gt; and EvmevoRepository&lt;WindowsDevice&gt; each keep their
        /// own implementation.
        /// </summary>
        private static IEvmevoRepository<T> _impl = null;
        
        public static IEvmevoRepository<T> Instance
        {
            get
            {
                // Created lazily on first read, and again after ResetMock clears it, so a test
                // mock stays in place until reset.
                if (_impl == null)
                {
                    _impl = new EvmevoRestRepository<T>();
                }
                return _impl;
            }
            set
            {
                _impl = value;
            }
        }

        /// <summary>
        /// Same effect as assigning Instance; offered as a named pair with ResetMock.
        /// </summary>
        public static void SetMock(IEvmevoRepository<T> repo)
        {
            _impl = repo;
        }

        public static void ResetMock()
        {
            _impl = null;
        }

        /// <summary>
        /// Each forwarding method reads _impl directly rather than Instance, so it uses whatever is
        /// stored without the lazy creation step.
        /// </summary>
        public void Create(T model, System.Action<T> ok, System.Action<IEvmevoRepositoryError> error, bool useSessionID = true)
        {
            _impl.Create(model, ok, error, useSessionID);
        }

        public void Update(T model, System.Action<T> ok, System.Action<IEvmevoRepositoryError> error, bool useSessionID = true)
        {
            _impl.Update(model, ok, error, useSessionID);
        }

        public void Put(T model, System.Action<T> ok, System.Action<IEvmevoRepositoryError> error, bool useSessionID = true)
        {
            _impl.Put(model, ok, error, useSessionID);
        }

        public void Delete(T model, System.Action ok, System.Action<IEvmevoRepositoryError> error, bool useSessionID = true)
        {
            _impl.Delete(model, ok, error, useSessionID);
        }
        
        public void Remove(T model, System.Action<T> ok, System.Action<IEvmevoRepositoryError> error, bool useSessionID = true)
        {
            _impl.Remove(model, ok, error, useSessionID);
        }

        public void LoadById(T model, System.Action<T> ok, System.Action<IEvmevoRepositoryError> error, bool useSessionID = true)
        {
            _impl.LoadById(model, ok, error, useSessionID);
        }

        public void Load(T model, IDictionary<string, object> parameters, System.Action<IList<T>> ok, System.Action<IEvmevoRepositoryError> error, bool useSessionID = true)
        {
            _impl.Load(model, parameters, ok, error, useSessionID);
        }

        public void LoadByPost(T model, IDictionary<string, object> parameters, System.Action<IList<T>> ok, System.Action<IEvmevoRepositoryError> error, bool useSessionID = true)
        {
            _impl.LoadByPost(model, parameters, ok, error, useSessionID);
        }

        public void Get(T model, IDictionary<string, object> parameters, System.Action<T> ok, System.Action<IEvmevoRepositoryError> error, bool useSessionID = true)
        {
            _impl.Get(model, parameters, ok, error, useSessionID);
        }
    }
}
