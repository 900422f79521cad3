/*
 * Dial-in entry from /dialins listing a country's toll and toll-free numbers, with a client-side
 * check flag that notifies only when it changes.
 */
using RenveDex.Helpers;
using RenveDex.Models.Attributes;
using RenveDex.Models.Serialization;

namespace RenveDex.Models
{
    [ResourceInfo("/dialins")]
    public class DialIn : EvmevoModel
    {
        private bool _isDialInChecked;

        [DeserializeFrom("country_code")]
        public string CountryCode { get; set; }

        [DeserializeFrom("city_code")]
        public string CityCode { get; set; }

        [DeserializeFrom("display_country_name")]
        public string DisplayCountryName { get; set; }

        [DeserializeFrom("toll_number")]
        public string TollNumber { get; set; }

        [DeserializeFrom("toll_free_number")]
        public string TollFreeNumber { get; set; }

        public bool IsDialInChecked
        {
            get { return _isDialInChecked; }
            set
            {
                if (_isDialInChecked != value)
                {
                    _isDialInChecked = value;
                    RaisePropertyChanged(() => IsDialInChecked);
                }
            }
        }

        public T Copy<T>() where T : DialIn
        {
            // Casting this to T throws InvalidCastException unless the instance is a T.
            return CopyHelper.Copy((T)this);
        }

        /// <summary>
        /// The toll and toll-free numbers of this dial-in, those that it has.
        /// </summary>
        public string GetNumbers()
        {
            // Toll A and toll-free B give "A, B", and when only one is set, that one is returned.
            // With neither set, TollNumber is returned as it is, possibly null.
            if (string.IsNullOrEmpty(TollFreeNumber))
            {
                return TollNumber;
            }
            return string.IsNullOrEmpty(TollNumber) ? TollFreeNumber : TollNumber + ", " + TollFreeNumber;
        }
    }
}
