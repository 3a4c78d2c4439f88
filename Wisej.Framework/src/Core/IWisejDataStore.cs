/*
 * Callback contract for a data store that reads a data item and reports a count.
 */
namespace Wisej.Core {
	public interface IWisejDataStore {
		object OnDataRead(object data);
		int OnDataCount();
	}
}
