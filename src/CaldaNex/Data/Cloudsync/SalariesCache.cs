/*
 * Cache of salary details under the collection name Salaries.
 */
using CaldaNex.Data.Salary;
using UnityEngine;

namespace CaldaNex.Data.Cloudsync {
	public class SalariesCache : SyncCollection<SalaryDetails> {
		public override string name => "Salaries";
	}
}
