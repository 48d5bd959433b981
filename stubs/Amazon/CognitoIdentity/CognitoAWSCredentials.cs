// Local replacement for the AWS SDK's Cognito identity credentials (Amazon.CognitoIdentity): a
// local identity instead of one from an identity pool. The identity id ("<region>:<guid>") is made
// once per identity pool and kept in a file under UnityEngine.Application.persistentDataPath, so it
// stays the same across runs that share that folder; with no folder set it lasts for the process.
// ClearCredentials forgets it, and the next request makes a new one.
using System;
using System.Collections.Generic;
using System.IO;
using Amazon.Runtime;

namespace Amazon.CognitoIdentity
{
	/// <summary>What GetIdentityIdAsync hands its callback: the identity id, or the error.</summary>
	public class AmazonCognitoIdentityResult<T>
	{
		public T Response { get; private set; }
		public Exception Exception { get; private set; }

		public AmazonCognitoIdentityResult(T response, Exception exception)
		{
			Response = response;
			Exception = exception;
		}
	}

	public delegate void AmazonCognitoIdentityCallback<T>(AmazonCognitoIdentityResult<T> result);

	public class CognitoAWSCredentials : AWSCredentials
	{
		static readonly Dictionary<string, string> inMemory = new Dictionary<string, string>();

		readonly string identityPoolId;
		readonly RegionEndpoint region;

		public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region)
		{
			if (string.IsNullOrEmpty(identityPoolId))
				throw new ArgumentNullException("identityPoolId");
			if (region == null)
				throw new ArgumentNullException("region");
			this.identityPoolId = identityPoolId;
			this.region = region;
		}

		/// <summary>The local identity id, made on first use.</summary>
		public string GetIdentityId()
		{
			lock (inMemory)
			{
				string id = Read();
				if (string.IsNullOrEmpty(id))
				{
					id = region.SystemName + ":" + Guid.NewGuid().ToString();
					Write(id);
				}
				return id;
			}
		}

		public void GetIdentityIdAsync(AmazonCognitoIdentityCallback<string> callback, AsyncOptions options = null)
		{
			string id = null;
			Exception error = null;
			try
			{
				id = GetIdentityId();
			}
			catch (Exception e)
			{
				error = e;
			}
			if (callback != null)
				Callbacks.Post(() => callback(new AmazonCognitoIdentityResult<string>(id, error)));
		}

		/// <summary>Forgets the identity id; the next GetIdentityId makes a new one.</summary>
		public void ClearCredentials()
		{
			lock (inMemory)
			{
				inMemory.Remove(identityPoolId);
				string file = FilePath();
				if (file != null && File.Exists(file))
					File.Delete(file);
			}
		}

		string Read()
		{
			string file = FilePath();
			if (file != null)
				return File.Exists(file) ? File.ReadAllText(file).Trim() : null;
			string id;
			return inMemory.TryGetValue(identityPoolId, out id) ? id : null;
		}

		void Write(string id)
		{
			string file = FilePath();
			if (file == null)
			{
				inMemory[identityPoolId] = id;
				return;
			}
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, id);
		}

		string FilePath()
		{
			string dir = UnityEngine.Application.persistentDataPath;
			if (string.IsNullOrEmpty(dir))
				return null;
			var safe = new System.Text.StringBuilder();
			foreach (char c in identityPoolId)
				safe.Append(char.IsLetterOrDigit(c) || c == '-' ? c : '_');
			return Path.Combine(dir, "CognitoIdentity", safe + ".txt");
		}
	}
}
