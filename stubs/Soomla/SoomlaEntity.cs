// Stands in for Soomla core's Soomla.SoomlaEntity<T>: the base of the Soomla store items, which
// gives them the public fields ID, Name and Description.

namespace Soomla
{
	public abstract class SoomlaEntity<T>
	{
		public string ID;
		public string Name;
		public string Description;

		protected SoomlaEntity(string id, string name, string description)
		{
			ID = id;
			Name = name;
			Description = description;
		}
	}
}
