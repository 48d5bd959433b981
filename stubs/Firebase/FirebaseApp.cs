// Stand-in for the Firebase Unity SDK's app part (namespace Firebase: FirebaseApp, DependencyStatus): the
// dependencies are always there, and the checks hand back finished tasks.
using System.Threading.Tasks;

namespace Firebase
{
	public enum DependencyStatus
	{
		Available,
		UnavailableDisabled,
		UnavailableInvalid,
		UnavilableMissing,
		UnavailablePermission,
		UnavailableUpdaterequired,
		UnavailableUpdating,
		UnavailableOther
	}

	public sealed class FirebaseApp
	{
		public static DependencyStatus CheckDependencies()
		{
			return DependencyStatus.Available;
		}

		public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
		{
			return Task.FromResult(DependencyStatus.Available);
		}

		public static Task FixDependenciesAsync()
		{
			return Task.CompletedTask;
		}
	}
}
