// Stand-in for the AWS SDK for Unity core (Amazon, Amazon.Runtime, Amazon.CognitoIdentity): regions,
// configuration and Cognito credentials (accepted and ignored) and the callback/result types of the asynchronous calls.
using System;
using UnityEngine;

namespace Amazon
{
    public class RegionEndpoint
    {
        public static readonly RegionEndpoint USEast1 = new RegionEndpoint("us-east-1");

        RegionEndpoint(string systemName) { SystemName = systemName; }

        public string SystemName { get; private set; }
    }

    public static class AWSConfigs
    {
        public enum HttpClientOption { UnityWWW, UnityWebRequest }

        /// <summary>
        /// Setting this has no effect here; in the SDK it picks which Unity HTTP client sends the
        /// requests.
        /// </summary>
        public static HttpClientOption HttpClient;
    }

    public static class UnityInitializer
    {
        /// <summary>
        /// Does nothing here, whereas the SDK's version sets up its main-thread dispatcher on the
        /// given game object.
        /// </summary>
        public static void AttachToGameObject(GameObject gameObject) { }
    }
}

namespace Amazon.Runtime
{
    public abstract class AWSCredentials { }

    public class ClientConfig
    {
        public string ServiceURL { get; set; }
        public RegionEndpoint RegionEndpoint { get; set; }
    }

    public class AmazonServiceResult<TRequest, TResponse>
    {
        internal AmazonServiceResult(TRequest request, TResponse response, Exception exception)
        {
            Request = request;
            Response = response;
            Exception = exception;
        }

        public TRequest Request { get; private set; }
        public TResponse Response { get; private set; }
        public Exception Exception { get; private set; }
    }

    public delegate void AmazonServiceCallback<TRequest, TResponse>(AmazonServiceResult<TRequest, TResponse> responseObject);

    public class AmazonDynamoDBResult
    {
        internal AmazonDynamoDBResult(Exception exception) { Exception = exception; }

        public Exception Exception { get; private set; }
    }

    public delegate void AmazonDynamoDBCallback(AmazonDynamoDBResult result);
}

namespace Amazon.CognitoIdentity
{
    public class CognitoAWSCredentials : Amazon.Runtime.AWSCredentials
    {
        public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region)
        {
            IdentityPoolId = identityPoolId;
        }

        public string IdentityPoolId { get; private set; }
    }
}
