/*
 * Employee offer data. Price is built from the flat price fields on first access and then cached,
 * so later changes to those fields do not show in Price. DurationSeconds turns Duration from days
 * into seconds; for example, 1.5 days gives 129600. The view model sorts employees by this value.
 */
namespace GalsaNia.Quatatia.Modules.Employees
{
    using GalsaNia.Quatatia.Payment;

    public class VOEmployee : IEmployee
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }

        public EmployeeQuality Quality { get; set; }

        public float Duration { get; set; }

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

        public bool IsForFree { get; set; }

        // IEmployee
        public float DurationSeconds
        {
            get { return (float)(Duration * 60 * 60 * 24); }
        }
    }
}
