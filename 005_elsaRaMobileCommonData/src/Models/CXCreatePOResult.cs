/*
 * Plain data holders for a purchase-order creation result (an order id plus a nested status
 * message and code) and a base URL with key.
 */
using Newtonsoft.Json;

namespace elsaRa.Mobile.CommonData.Models
{
    public class CXCreatePOResult
    {
        public string order_id { get; set; }
        public status status { get; set; }
    }

    public class status
    {
        public string message { get; set; }
        public string code { get; set; }

    }

    public class CXInfo
    {
        public string BaseURL { get; set; }
        public string Key { get; set; }
    }


}
