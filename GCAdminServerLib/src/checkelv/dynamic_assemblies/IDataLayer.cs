/*
 * Declares one method that an implementing data source uses to return its data as a non-generic
 * Hashtable.
 */
using System.Collections;

namespace de.obtatra.checkelv.dynamic_assemblies
{
	public interface IDataLayer
	{
		Hashtable getCheckElvData();
	}
}
