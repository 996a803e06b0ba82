/*
 * Queues decoded responses and dispatches them to registered handlers. ResponseQueue_Add decodes a
 * raw string with BaseResponse.decode, builds a BaseResponse through ResponseFactory and enqueues
 * it. Each call to the parameterless HandleResponse dequeues at most one response and passes it to
 * every registered ResponseHandler in registration order. The queue and the handler list are
 * synchronized wrappers, and GameContext.onPause clears the queue.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace MTexasPokerFrame
{
    public class ResponseDelegate
    {
        private static volatile ResponseDelegate instance;
        private static object syncRoot = new Object();
        public ResponseDelegate()
        {
        }

        public static ResponseDelegate Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new ResponseDelegate();
                    }
                }
                return instance;
            }
        }


        private Queue responseQ = Queue.Synchronized(new Queue());
        public Queue ResponseQ
        {
            get { return responseQ; }
        }

        private ArrayList handlerList = ArrayList.Synchronized(new ArrayList());

        public void RegisterHandler(ResponseHandler handler)
        {
            handlerList.Add(handler);
        }

        public void RemoveHandler(ResponseHandler handler)
        {
            handlerList.Remove(handler);
        }

        /// <summary>
        /// Processes one response per call, so the caller must keep calling it to drain the queue.
        /// </summary>
        public void HandleResponse()
        {
            if (ResponseQ.Count > 0)
            {
                BaseResponse response = (BaseResponse)responseQ.Dequeue();
                HandleResponse(response);
            }
        }

        public void HandleResponse(BaseResponse response)
        {
            // Iterates a copy because changing an ArrayList during foreach throws. This lets a
            // handler register or remove handlers during dispatch. A handler removed mid-dispatch
            // still receives the current response.
            ArrayList temp = new ArrayList(handlerList);
            foreach (ResponseHandler handler in temp)
            {
                if (handler != null)
                {
                    handler.HandleResponse(response);
                }
            }
        }

        /// <summary>
        /// Strings that decode to null or empty are dropped, as are strings for which
        /// ResponseFactory returns null, and no error is raised.
        /// </summary>
        public void ResponseQueue_Add(String resp)
        {
            resp = BaseResponse.decode(resp);
            if (resp == null || resp == string.Empty)
            {
                return;
            }
            BaseResponse response = ResponseFactory.GetResponse(resp);
            if (response != null)
            {
                ResponseQ.Enqueue(response);
            }
        }
    }
}
