namespace GalsaNia.Quatatia.Modules.Jobs
{
	/// <summary>
	/// A kind of work or visitor need (food, toilets, decorations ...). Named by a string (the
	/// server's employee work keys convert to it); two job types with the same name are equal.
	/// </summary>
	public class JobType
	{
		#region Fields

		public static readonly JobType Food = new JobType("food");
		public static readonly JobType Toilets = new JobType("toilet");
		public static readonly JobType Souvenirs = new JobType("souvenir");
		public static readonly JobType Wastebins = new JobType("trash");
		public static readonly JobType Decorations = new JobType("decoration");
		public static readonly JobType Enclosures = new JobType("animal");
		public static readonly JobType AnimalKeeping = new JobType("keeper");
		public static readonly JobType Gardening = new JobType("gardener");

		#endregion

		#region Constructors

		public JobType(string name)
		{
			Name = name;
		}

		#endregion

		#region Properties

		public string Name { get; private set; }

		#endregion

		#region Methods

		public static implicit operator JobType(string name)
		{
			return name == null ? null : new JobType(name);
		}

		public static bool operator ==(JobType a, JobType b)
		{
			return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
		}

		public static bool operator !=(JobType a, JobType b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			var other = obj as JobType;
			return !ReferenceEquals(other, null) && other.Name == Name;
		}

		public override int GetHashCode()
		{
			return Name == null ? 0 : Name.GetHashCode();
		}

		public override string ToString()
		{
			return Name;
		}

		#endregion
	}
}
