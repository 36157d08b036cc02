/*
 * Response with no fields of its own, so only the inherited GSResponse fields are read.
 */
using CaldaNex.Data.Salary;
using Newtonsoft.Json;

namespace CaldaNex.Data.Responses
{
    public class FreezeSalaryResponse : GSResponse
    {
       
    }
}
