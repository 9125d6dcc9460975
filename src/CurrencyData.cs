using System;

/// <summary>
/// Saved balances. SeedManager checks a balance before it removes from it.
/// </summary>
[Serializable]
public class CurrencyData
{
	public Unit Seed = Unit.zero;
	public int Gem;
	public int Coin;
	public int Ticket = Const.TicketMax;
	public int ticketChargeTimer = Const.TicketCooldown;
	public int RewardGemCount;


	public void AddSeed(Unit amount)
	{
		Seed += amount;
	}


	public void RemoveSeed(Unit amount)
	{
		Seed -= amount;
	}


	public void AddGem(int amount)
	{
		Gem += amount;
	}


	public void RemoveGem(int amount)
	{
		Gem -= amount;
	}


	public void AddCoin(int amount)
	{
		Coin += amount;
	}


	public void RemoveCoin(int amount)
	{
		Coin -= amount;
	}


	/// <summary>
	/// Not capped at Const.TicketMax: the ticket shop may go past it.
	/// </summary>
	public void AddTicket(int amount)
	{
		Ticket += amount;
	}


	public void RemoveTicket(int amount)
	{
		Ticket -= amount;
	}
}
