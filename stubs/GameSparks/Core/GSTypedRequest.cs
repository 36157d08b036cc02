// Stand-in for GameSparks.Core GSTypedRequest, GSTypedResponse and GSEnumerable: a request as the JSON the SDK sends, its typed reply.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GameSparks.Core
{
    public abstract class GSTypedRequest<TRequest, TResponse>
        where TRequest : GSTypedRequest<TRequest, TResponse>
        where TResponse : GSTypedResponse
    {
        protected readonly GSRequestData request = new GSRequestData();
        private int _maxResponseTimeInMillis = GS.DefaultResponseTimeInMillis;

        protected GSTypedRequest(string requestType)
        {
            request.AddString("@class", "." + requestType);
        }

        protected abstract GSTypedResponse BuildResponse(GSObject response);

        public TRequest SetMaxResponseTimeInMillis(int millis)
        {
            _maxResponseTimeInMillis = millis;
            return (TRequest)this;
        }

        public TRequest SetMeta(List<GSData> meta)
        {
            request.AddObjectList("meta", meta);
            return (TRequest)this;
        }

        /// <summary>
        /// Sends the request; the reply reaches callback on the main thread in a later frame. A reply with
        /// errors goes to errorCallback when one is given, else to callback too.
        /// </summary>
        public void Send(Action<TResponse> callback, Action<TResponse> errorCallback = null)
        {
            GS.Send(request, _maxResponseTimeInMillis, reply =>
            {
                var response = (TResponse)BuildResponse(reply);
                if (response.HasErrors && errorCallback != null)
                {
                    errorCallback(response);
                }
                else
                {
                    callback?.Invoke(response);
                }
            });
        }
    }

    public class GSTypedResponse
    {
        protected readonly GSData response;

        public GSTypedResponse(GSData response)
        {
            this.response = response;
        }

        public GSData ScriptData
        {
            get { return response.GetGSData("scriptData"); }
        }

        public bool HasErrors
        {
            get { return response.BaseData.ContainsKey("error"); }
        }

        /// <summary>The "error" object of the reply: what failed, with the server's reason.</summary>
        public GSData Errors
        {
            get { return response.GetGSData("error"); }
        }

        public string JSON
        {
            get { return response.JSON; }
        }
    }

    public class GSEnumerable<T> : IEnumerable<T>
    {
        private readonly IList<GSData> _data;
        private readonly Func<GSData, T> _build;

        public GSEnumerable(IList<GSData> data, Func<GSData, T> build)
        {
            _data = data ?? new List<GSData>();
            _build = build;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _data.Select(_build).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
