/*
 * Callback-based data access for EvmevoModel types. Every method takes the model, a success
 * callback, an error callback that receives an IEvmevoRepositoryError, and a useSessionID flag
 * that defaults to true. Load and LoadByPost take extra parameters and return a list, Get takes
 * parameters and returns one model, and the remaining calls return the model itself.
 */
using System;
using System.Collections.Generic;

namespace RenveDex.Models.Repositories
{
    public interface IEvmevoRepository<T>
        where T : EvmevoModel
    {
        void Create(T model, Action<T> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true);
        void Update(T model, Action<T> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true);
        void Put(T model, Action<T> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true);
        /// <summary>
        /// Unlike Remove, Delete reports success without handing back a model.
        /// </summary>
        void Delete(T model, Action ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true);
        void Remove(T model, Action<T> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true);
        void LoadById(T model, Action<T> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true);
        void Load(T model, IDictionary<string, object> parameters, Action<IList<T>> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true);
        void LoadByPost(T model, IDictionary<string, object> parameters, Action<IList<T>> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true);
        void Get(T model, IDictionary<string, object> parameters, Action<T> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true);
    }
}
