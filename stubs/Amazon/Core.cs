// Local replacement for the AWS SDK for Unity core parts (Amazon, Amazon.Runtime): regions, the
// Unity initializer, SDK settings, credentials base, and the result/callback types of the
// asynchronous service calls. Nothing here talks to a network; the services in stubs/Amazon work
// on local data and answer their callbacks on the next frame (UnityEngine.Player.NextFrame).
using System;
using System.Collections.Generic;

namespace Amazon
{
	/// <summary>A service region. Only the name is kept; every region reaches the same local data.</summary>
	public class RegionEndpoint
	{
		static readonly Dictionary<string, RegionEndpoint> known = new Dictionary<string, RegionEndpoint>(StringComparer.OrdinalIgnoreCase);

		public static readonly RegionEndpoint USEast1 = Make("us-east-1", "US East (Virginia)");

		public string SystemName { get; private set; }
		public string DisplayName { get; private set; }

		RegionEndpoint(string systemName, string displayName)
		{
			SystemName = systemName;
			DisplayName = displayName;
		}

		static RegionEndpoint Make(string systemName, string displayName)
		{
			var r = new RegionEndpoint(systemName, displayName);
			known[systemName] = r;
			return r;
		}

		public override string ToString()
		{
			return SystemName;
		}
	}

	/// <summary>
	/// In Unity this ties the SDK to a scene object that runs its callbacks. Here callbacks always run
	/// on the stand-in's frame loop, so attaching only records that it was done.
	/// </summary>
	public static class UnityInitializer
	{
		public static bool IsInitialized { get; private set; }

		public static void AttachToGameObject(UnityEngine.GameObject gameObject)
		{
			if (gameObject == null)
				throw new ArgumentNullException("gameObject");
			IsInitialized = true;
		}
	}
}

namespace Amazon.Runtime
{
	/// <summary>Credentials a client is built with. The local services accept any.</summary>
	public abstract class AWSCredentials
	{
	}

	/// <summary>Options of an asynchronous call; the local services ignore them.</summary>
	public class AsyncOptions
	{
	}

	public abstract class AmazonWebServiceRequest
	{
	}

	public class ResponseMetadata
	{
		public string RequestId { get; set; }
	}

	public abstract class AmazonWebServiceResponse
	{
		public ResponseMetadata ResponseMetadata { get; set; }
		public System.Net.HttpStatusCode HttpStatusCode { get; set; }
	}

	/// <summary>A service's error answer, with the service's error code (e.g. "ValidationException").</summary>
	public class AmazonServiceException : Exception
	{
		public string ErrorCode { get; set; }
		public System.Net.HttpStatusCode StatusCode { get; set; }

		public AmazonServiceException(string message) : base(message)
		{
		}

		public AmazonServiceException(string message, string errorCode, System.Net.HttpStatusCode statusCode) : base(message)
		{
			ErrorCode = errorCode;
			StatusCode = statusCode;
		}
	}

	/// <summary>What a client call hands its callback: the request, and either the response or the error.</summary>
	public class AmazonServiceResult<TRequest, TResponse>
		where TRequest : AmazonWebServiceRequest
		where TResponse : AmazonWebServiceResponse
	{
		public TRequest Request { get; private set; }
		public TResponse Response { get; private set; }
		public Exception Exception { get; private set; }
		public object state { get; private set; }

		public AmazonServiceResult(TRequest request, TResponse response, Exception exception, object state)
		{
			Request = request;
			Response = response;
			Exception = exception;
			this.state = state;
		}
	}

	public delegate void AmazonServiceCallback<TRequest, TResponse>(AmazonServiceResult<TRequest, TResponse> responseObject)
		where TRequest : AmazonWebServiceRequest
		where TResponse : AmazonWebServiceResponse;

	/// <summary>Hands a finished call's callback to the next frame, as the Unity SDK runs them on the main thread.</summary>
	internal static class Callbacks
	{
		public static void Post(Action action)
		{
			if (action == null)
				return;
			UnityEngine.Player.NextFrame(action);
		}
	}
}
