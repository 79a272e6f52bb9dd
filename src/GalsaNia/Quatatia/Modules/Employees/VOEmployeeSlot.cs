/*
 * Employee slot data read from JSON. The expiry and the employee id come from explicitly named
 * keys, and EmployeeId is nullable so a missing or null value can be held. Price is built once
 * from the flat price fields and cached, as in the employee data. Update copies only the lock
 * state, the employee, the employee id and the expiry, so Id and the price fields keep their
 * current values.
 */
namespace GalsaNia.Quatatia.Modules.Employees
{
    using GalsaNia.Quatatia.Park;
    using GalsaNia.Quatatia.Payment;
    using Newtonsoft.Json;

    public class VOEmployeeSlot : IEmployeeSlot
    {
        public int Id { get; set; }

        public bool Locked { get; set; }

        [JsonProperty("employee_delta_expires")]
        public DeltaTime EmployeeDeltaExpires { get; set; }

        public IEmployee Employee { get; set; }

        [JsonProperty("employee_id")]
        public int? EmployeeId { get; set; }

        public int price_id { get; set; }

        public Currency Currency { get; set; }

        public int price { get; set; }

        public int level { get; set; }

        public int normalized { get; set; }

        private VOPrice _price;
        public IPrice Price
        {
            get
            {
                if (_price == null)
                {
                    _price = new VOPrice(price_id, price, Currency, level, normalized, string.Empty);
                }
                return _price;
            }
        }

        public void Update(IEmployeeSlot data)
        {
            Locked = data.Locked;
            EmployeeId = data.EmployeeId;
            Employee = data.Employee;
            EmployeeDeltaExpires = data.EmployeeDeltaExpires;
        }
    }
}
