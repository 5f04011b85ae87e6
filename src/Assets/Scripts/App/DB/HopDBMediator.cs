/*
 * A subclass of DBMediator with no members of its own.
 */
using ClientFramework.DB;

namespace App.DB
{
	public class HopDBMediator : DBMediator
	{
	}
}
