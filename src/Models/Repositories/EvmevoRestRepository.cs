/*
 * Sends model operations to a REST service. Each method takes its route from the model type's
 * resource info, fills route placeholders from the model's bound properties, optionally adds a
 * session header, and hands everything to RestRequestManager.Execute. Replies arrive as strings
 * and EvmevoSerialization turns them into a model or a list before the ok callback runs. Failures
 * become an EvmevoRestRepositoryError, which goes to the error callback when one is given. Routes
 * ending in /{id} take model.Id, while the others act on the bare resource URL.
 */
using System.Collections.Generic;
using RenveDex.Managers;
using LitJson;
using RestSharp;
using System;
using RenveDex.Properties;
using RenveDex.Models.Serialization;

namespace RenveDex.Models.Repositories
{
    public class EvmevoRestRepository<T> : IEvmevoRepository<T>
        where T : EvmevoModel
    {
        /// <summary>
        /// Header name carrying the session; it is added only when a user is logged in and a
        /// session ID exists.
        /// </summary>
        private const string HEADER_JUG_SESSION_ID = "X-Session-ID";

        /// <summary>
        /// Builds the header set for a request. It returns an empty dictionary, not null, when no
        /// user is logged in or the session manager has no ID, so the request still goes out, just
        /// without the header.
        /// </summary>
        private static Dictionary<string, string> GetHeaderOfSessionId()
        {
            var dictRet = new Dictionary<string, string>();
            var sessionid = default(string);
            //only client user has sessionid
            if (UserManager.Instance.GetUser() != null)
            {
                sessionid = JuggernautManager.Instance.SessionID;
            }
            if (sessionid != null)
            {
                dictRet.Add(HEADER_JUG_SESSION_ID, sessionid);
            }
            return dictRet;
        }
        /// <summary>
        /// POSTs the serialized model to the resource URL itself, with placeholders from the
        /// model's bindings. For MeetingAddCallerAction that is /meetings/{meeting_id}/attendances,
        /// with meeting_id taken from Meeting.Id. The reply body is parsed into a new T. ok is
        /// invoked without a null check, so callers must supply it.
        /// </summary>
        public void Create(T model, Action<T> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true)
        {
            // With useSessionID false the header argument is null instead of the empty dictionary
            // GetHeaderOfSessionId would give.
            RestRequestManager.Instance.Execute(
                EvmevoSerialization.Instance.GetResourceInfo<T>().ResourceURL,
                Method.POST,
                useSessionID?GetHeaderOfSessionId():null,
                EvmevoSerialization.Instance.ExpandURLParameterBindings<T>(model),
                null,
                EvmevoSerialization.Instance.ToWire(model),
                (ret) =>
                {
                    ok(EvmevoSerialization.Instance.FromWire<T>(ret));
                },
                (errorCode, message) =>
                {
                    // A null error callback silently discards the failure; every method in this
                    // class follows the same rule.
                    if (error != null)
                    {
                        error(new EvmevoRestRepositoryError(){
                            Code=errorCode, Message=message});
                    }
                }
            );
        }

        /// <summary>
        /// PUTs the serialized model to the item route. For Invite, /invites becomes /invites/{id}
        /// and the id placeholder is filled from model.Id, so the model must already carry its Id.
        /// </summary>
        public void Update(T model, Action<T> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true)
        {
            string restEndPoint = EvmevoSerialization.Instance.GetResourceInfo<T>().ResourceURL + "/{id}";
            IDictionary<string, object> restParams = EvmevoSerialization.Instance.ExpandURLParameterBindings<T>(model);
            // Set after expanding bindings, so it overrides any binding also named id.
            restParams["id"] = model.Id;
            
            RestRequestManager.Instance.Execute(
                restEndPoint,
                Method.PUT,
                useSessionID ? GetHeaderOfSessionId() : null,
                restParams,
                null,
                EvmevoSerialization.Instance.ToWire(model),
                (ret) =>
                {
                    // ok receives a newly parsed object built from the reply, not the model passed
                    // in.
                    ok(EvmevoSerialization.Instance.FromWire<T>(ret));
                },
                (errorCode, message) =>
                {
                    if (error != null)
                    {
                        error(new EvmevoRestRepositoryError(){
                            Code=errorCode, Message=message});
                    }
                }
            );
        }

        /// <summary>
        /// Like Update but without the /{id} suffix: the PUT goes to the resource URL with only the
        /// bound placeholders, so no Id is needed.
        /// </summary>
        public void Put(T model, Action<T> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true)
        {
            string restEndPoint = EvmevoSerialization.Instance.GetResourceInfo<T>().ResourceURL;
            IDictionary<string, object> restParams = EvmevoSerialization.Instance.ExpandURLParameterBindings<T>(model);
            
            RestRequestManager.Instance.Execute(
                restEndPoint,
                Method.PUT,
                useSessionID ? GetHeaderOfSessionId() : null,
                restParams,
                null,
                EvmevoSerialization.Instance.ToWire(model),
                (ret) =>
                {
                    ok(EvmevoSerialization.Instance.FromWire<T>(ret));
                },
                (errorCode, message) =>
                {
                    if (error != null)
                    {
                        error(new EvmevoRestRepositoryError(){
                            Code=errorCode, Message=message});
                    }
                }
            );
        }

        /// <summary>
        /// DELETEs the item route built from model.Id and sends no body. The response text is
        /// ignored, which is why ok takes no arguments.
        /// </summary>
        public void Delete(T model, Action ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true)
        {
            string restEndPoint = EvmevoSerialization.Instance.GetResourceInfo<T>().ResourceURL + "/{id}";
            IDictionary<string, object> restParams = EvmevoSerialization.Instance.ExpandURLParameterBindings<T>(model);
            restParams["id"] = model.Id;
            
            RestRequestManager.Instance.Execute(
                restEndPoint,
                Method.DELETE,
                useSessionID ? GetHeaderOfSessionId() : null,
                restParams,
                null,
                (ret) =>
                {
                    ok();
                },
                (errorCode, message) =>
                {
                    if (error != null)
                    {
                        error(new EvmevoRestRepositoryError()
                        {
                            Code = errorCode,
                            Message = message
                        });
                    }
                }
            );
        }
        
        /// <summary>
        /// DELETE on the resource URL without an id segment. Unlike Delete, the reply body is
        /// parsed into a T and passed to ok, so the reply must be something FromWire can turn into
        /// a T.
        /// </summary>
        public void Remove(T model, Action<T> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true)
        {
            string restEndPoint = EvmevoSerialization.Instance.GetResourceInfo<T>().ResourceURL;
            IDictionary<string, object> restParams = EvmevoSerialization.Instance.ExpandURLParameterBindings<T>(model);
            
            RestRequestManager.Instance.Execute(
                restEndPoint,
                Method.DELETE,
                useSessionID ? GetHeaderOfSessionId() : null,
                restParams,
                null,
                (ret) =>
                {
                    ok(EvmevoSerialization.Instance.FromWire<T>(ret));
                },
                (errorCode, message) =>
                {
                    if (error != null)
                    {
                        error(new EvmevoRestRepositoryError()
                        {
                            Code = errorCode,
                            Message = message
                        });
                    }
                }
            );
        }

        /// <summary>
        /// GETs the collection at the resource URL and parses the reply as a list of T. model
        /// serves only to fill route placeholders and may be null, in which case no route
        /// parameters are passed. queryParams go unchanged into the query slot of Execute and may
        /// also be null.
        /// </summary>
        public void Load(T model, IDictionary<string, object> queryParams, Action<IList<T>> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true)
        {
            string restEndPoint = EvmevoSerialization.Instance.GetResourceInfo<T>().ResourceURL;
            IDictionary<string, object> restParams = null;
            if (model != null)
            {
                // Expand can turn model into a the basic parameters (ie - model=null),
                // we can skip doing the work if model equals null already
                restParams = EvmevoSerialization.Instance.ExpandURLParameterBindings<T>(model);
            }
            RestRequestManager.Instance.Execute(
                restEndPoint,
                Method.GET,
                useSessionID ? GetHeaderOfSessionId() : null,
                restParams,
                queryParams,
                (ret) =>
                {
                    ok(EvmevoSerialization.Instance.ListFromWire<T>(ret));
                },
                (errorCode, message) =>
                {
                    if (error != null)
                    {
                        error(new EvmevoRestRepositoryError(){
                            Code=errorCode, Message=message});
                    }
                }
            );
        }
        
        /// <summary>
        /// Same as Load but sent as POST, with queryParams in the same Execute slot; the reply is
        /// still read as a list of T.
        /// </summary>
        public void LoadByPost(T model, IDictionary<string, object> queryParams, Action<IList<T>> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true)
        {
            string restEndPoint = EvmevoSerialization.Instance.GetResourceInfo<T>().ResourceURL;
            IDictionary<string, object> restParams = null;
            if (model != null)
            {
                // Expand can turn model into a the basic parameters (ie - model=null),
                // we can skip doing the work if model equals null already
                restParams = EvmevoSerialization.Instance.ExpandURLParameterBindings<T>(model);
            }
            RestRequestManager.Instance.Execute(
                restEndPoint,
                Method.POST,
                useSessionID ? GetHeaderOfSessionId() : null,
                restParams,
                queryParams,
                (ret) =>
                {
                    ok(EvmevoSerialization.Instance.ListFromWire<T>(ret));
                },
                (errorCode, message) =>
                {
                    if (error != null)
                    {
                        error(new EvmevoRestRepositoryError(){
                            Code=errorCode, Message=message});
                    }
                }
            );
        }
        
        /// <summary>
        /// GETs one item at the resource URL plus /{id}, with id set from model.Id after the
        /// bindings. The reply is parsed into a new T rather than filling the given model.
        /// </summary>
        public void LoadById(T model, Action<T> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true)
        {
            string restEndPoint = EvmevoSerialization.Instance.GetResourceInfo<T>().ResourceURL + "/{id}";
            IDictionary<string, object> restParams = EvmevoSerialization.Instance.ExpandURLParameterBindings<T>(model);
            restParams["id"] = model.Id;

            RestRequestManager.Instance.Execute(
                restEndPoint,
                Method.GET,
                useSessionID ? GetHeaderOfSessionId() : null,
                restParams,
                null,
                (ret) =>
                {
                    ok(EvmevoSerialization.Instance.FromWire<T>(ret));
                },
                (errorCode, message) =>
                {
                    if (error != null)
                    {
                        error(new EvmevoRestRepositoryError()
                        {
                            Code = errorCode,
                            Message = message
                        });
                    }
                }
            );
        }
        
        /// <summary>
        /// GET on the resource URL with optional route bindings and query parameters, like Load,
        /// but the reply is read as a single T instead of a list.
        /// </summary>
        public void Get(T model, IDictionary<string, object> queryParams, Action<T> ok, Action<IEvmevoRepositoryError> error, bool useSessionID = true)
        {
            string restEndPoint = EvmevoSerialization.Instance.GetResourceInfo<T>().ResourceURL;
            IDictionary<string, object> restParams = null;
            if (model != null)
            {
                // Expand can turn model into a the basic parameters (ie - model=null),
                // we can skip doing the work if model equals null already
                restParams = EvmevoSerialization.Instance.ExpandURLParameterBindings<T>(model);
            }
            RestRequestManager.Instance.Execute(
                restEndPoint,
                Method.GET,
                useSessionID ? GetHeaderOfSessionId() : null,
                restParams,
                queryParams,
                (ret) =>
                {
                    ok(EvmevoSerialization.Instance.FromWire<T>(ret));
                },
                (errorCode, message) =>
                {
                    if (error != null)
                    {
                        error(new EvmevoRestRepositoryError(){
                            Code=errorCode, Message=message});
                    }
                }
            );
        }
    }
}
