// Local replacement for the AWS SDK's S3 client (Amazon.S3, Amazon.S3.Model): buckets are folders
// under the folder named by the environment variable GAME_S3_FOLDER, one sub-folder per bucket, and
// an object's key is its path inside that folder ("a/b.xml"). A bucket name holding a "/" (as
// "bucket/folder") reads the sub-folder of that path. With GAME_S3_FOLDER unset every bucket is
// empty: a listing gives no objects and a get answers NoSuchKey. Callbacks run at the start of the
// next frame (UnityEngine.Player.NextFrame).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Amazon.Runtime;
using Amazon.S3.Model;

namespace Amazon.S3
{
	public interface IAmazonS3
	{
		void ListObjectsAsync(ListObjectsRequest request, AmazonServiceCallback<ListObjectsRequest, ListObjectsResponse> callback, AsyncOptions options = null);
		void GetObjectAsync(string bucketName, string key, AmazonServiceCallback<GetObjectRequest, GetObjectResponse> callback, AsyncOptions options = null);
	}

	/// <summary>An S3 error answer, e.g. ErrorCode "NoSuchKey" or "NoSuchBucket".</summary>
	public class AmazonS3Exception : AmazonServiceException
	{
		public AmazonS3Exception(string message, string errorCode, HttpStatusCode statusCode) : base(message, errorCode, statusCode)
		{
		}
	}

	public class AmazonS3Client : IAmazonS3
	{
		public AmazonS3Client(AWSCredentials credentials, RegionEndpoint region)
		{
		}

		/// <summary>Lists the bucket's objects (with Prefix: those whose key starts with it), keys in byte order.</summary>
		public void ListObjectsAsync(ListObjectsRequest request, AmazonServiceCallback<ListObjectsRequest, ListObjectsResponse> callback, AsyncOptions options = null)
		{
			ListObjectsResponse response = null;
			Exception error = null;
			try
			{
				if (request == null)
					throw new ArgumentNullException("request");
				response = new ListObjectsResponse { BucketName = request.BucketName, Prefix = request.Prefix, HttpStatusCode = HttpStatusCode.OK };
				string dir = BucketFolder(request.BucketName);
				if (dir != null)
				{
					if (!Directory.Exists(dir))
						throw new AmazonS3Exception("The specified bucket does not exist", "NoSuchBucket", HttpStatusCode.NotFound);
					foreach (var file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
					{
						string key = Path.GetRelativePath(dir, file).Replace(Path.DirectorySeparatorChar, '/');
						if (!string.IsNullOrEmpty(request.Prefix) && !key.StartsWith(request.Prefix, StringComparison.Ordinal))
							continue;
						var info = new FileInfo(file);
						response.S3Objects.Add(new S3Object { BucketName = request.BucketName, Key = key, Size = info.Length, LastModified = info.LastWriteTimeUtc });
					}
					response.S3Objects.Sort((a, b) => string.CompareOrdinal(a.Key, b.Key));
				}
			}
			catch (Exception e)
			{
				response = null;
				error = e;
			}
			Post(request, response, error, callback);
		}

		/// <summary>
		/// Reads an object. On an error the callback gets the Exception together with a response
		/// whose ResponseStream is null, so callers that test the stream take their failure path.
		/// </summary>
		public void GetObjectAsync(string bucketName, string key, AmazonServiceCallback<GetObjectRequest, GetObjectResponse> callback, AsyncOptions options = null)
		{
			var request = new GetObjectRequest { BucketName = bucketName, Key = key };
			var response = new GetObjectResponse { BucketName = bucketName, Key = key };
			Exception error = null;
			try
			{
				if (string.IsNullOrEmpty(bucketName))
					throw new ArgumentNullException("bucketName");
				if (string.IsNullOrEmpty(key))
					throw new ArgumentNullException("key");
				string dir = BucketFolder(bucketName);
				string file = dir == null ? null : Inside(dir, key);
				if (file == null || !File.Exists(file))
					throw new AmazonS3Exception("The specified key does not exist.", "NoSuchKey", HttpStatusCode.NotFound);
				byte[] bytes = File.ReadAllBytes(file);
				response.ResponseStream = new MemoryStream(bytes, false);
				response.ContentLength = bytes.Length;
				response.HttpStatusCode = HttpStatusCode.OK;
			}
			catch (Exception e)
			{
				error = e;
				response.ResponseStream = null;
				response.HttpStatusCode = e is AmazonS3Exception ? ((AmazonS3Exception)e).StatusCode : HttpStatusCode.BadRequest;
			}
			Post(request, response, error, callback);
		}

		static void Post<TRequest, TResponse>(TRequest request, TResponse response, Exception error, AmazonServiceCallback<TRequest, TResponse> callback)
			where TRequest : AmazonWebServiceRequest
			where TResponse : AmazonWebServiceResponse
		{
			if (callback != null)
				Callbacks.Post(() => callback(new AmazonServiceResult<TRequest, TResponse>(request, response, error, null)));
		}

		/// <summary>The bucket's folder, or null when GAME_S3_FOLDER is unset.</summary>
		static string BucketFolder(string bucketName)
		{
			if (string.IsNullOrEmpty(bucketName))
				throw new ArgumentNullException("bucketName");
			string root = Environment.GetEnvironmentVariable("GAME_S3_FOLDER");
			if (string.IsNullOrEmpty(root))
				return null;
			root = Path.GetFullPath(root);
			string dir = Inside(root, bucketName.Trim('/'));
			if (dir == null)
				throw new AmazonS3Exception("The specified bucket is not valid.", "InvalidBucketName", HttpStatusCode.BadRequest);
			return dir;
		}

		/// <summary>The path of <paramref name="relative"/> under <paramref name="root"/>, or null if it would lead outside.</summary>
		static string Inside(string root, string relative)
		{
			string full = Path.GetFullPath(Path.Combine(root, relative.Replace('/', Path.DirectorySeparatorChar)));
			string prefix = root.EndsWith(Path.DirectorySeparatorChar.ToString()) ? root : root + Path.DirectorySeparatorChar;
			return full.StartsWith(prefix, StringComparison.Ordinal) ? full : null;
		}
	}
}

namespace Amazon.S3.Model
{
	public class ListObjectsRequest : AmazonWebServiceRequest
	{
		public string BucketName { get; set; }
		public string Prefix { get; set; }
	}

	public class ListObjectsResponse : AmazonWebServiceResponse
	{
		public string BucketName { get; set; }
		public string Prefix { get; set; }
		public List<S3Object> S3Objects { get; set; }

		public ListObjectsResponse()
		{
			S3Objects = new List<S3Object>();
		}
	}

	public class S3Object
	{
		public string BucketName { get; set; }
		public string Key { get; set; }
		public long Size { get; set; }
		public DateTime LastModified { get; set; }
	}

	public class GetObjectRequest : AmazonWebServiceRequest
	{
		public string BucketName { get; set; }
		public string Key { get; set; }
	}

	public class GetObjectResponse : AmazonWebServiceResponse
	{
		public string BucketName { get; set; }
		public string Key { get; set; }
		public long ContentLength { get; set; }
		public Stream ResponseStream { get; set; }
	}
}
