/*
 * Unity component storing the current offer filter, one of five FilterMethods.
 */
using UnityEngine;

public class OfferFilterMethodComponent : MonoBehaviour {
	public FilterMethods CurrentFilter;
	
	public enum FilterMethods {
		Offer = 0,
		Request = 1,
		FriendsOffer = 2,
		FriendsRequest = 3,
		All = 4
	}
}
