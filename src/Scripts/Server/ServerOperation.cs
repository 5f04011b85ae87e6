/*
 * Pairs one outgoing request with its completion callback. StartOperation stamps the request id
 * and start tick; HandleResponse stores the reply, sets success and fires the callback; Dispose
 * clears everything.
 */
using System;
using Framework.Photon;

namespace ClientFramework.Server
{
    public class ServerOperation
    {
        protected Action<ServerOperation> _onOperationCompleteCallback;
        protected int _startTime = -1;

        public ServerOperation(ProtoOperationRequest protoOpRequest,
            Action<ServerOperation> onOperationCompleteCallback)
        {
            request = protoOpRequest;
            _onOperationCompleteCallback = onOperationCompleteCallback;
        }

        public ProtoOperationRequest request { get; private set; }
        public ProtoOperationResponse response { get; private set; }
        public bool success { get; private set; }

        /// <summary>
        /// Reads the id from the request, so it is 0 after Dispose nulls the request.
        /// </summary>
        public int requestId
        {
            get { return request != null ? request.requestId : 0; }
        }

        public ProtoOperationRequest StartOperation(int requestId)
        {
            success = false;
            _startTime = Environment.TickCount;
            request.requestId = requestId;
            return request;
        }

        internal void HandleResponse(ProtoOperationResponse protoOpResponse)
        {
            response = protoOpResponse;
            _startTime = -1;
            // Only return code 0 counts as success. The callback is cleared afterwards, so it runs
            // at most once per operation.
            success = response.returnCode == 0;

            if (_onOperationCompleteCallback != null)
            {
                _onOperationCompleteCallback(this);
            }

            _onOperationCompleteCallback = null;
        }

        public void Dispose()
        {
            request = null;
            response = null;
            _startTime = -1;
            _onOperationCompleteCallback = null;
        }
    }
}
