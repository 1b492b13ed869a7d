using Think.Data.Models;
using P31RestKit;
using System.Collections.Generic;
using System;
using System.Threading.Tasks;

public class EconomyProxy
{
    private static string CONTROLLER = "economy/";

    public static Task<Economy> GetEconomy()
    {
        return Singleton<WWWFactory>.Instance.Invoke<Economy>(CONTROLLER+"GetEconomy");
    }

    /// <summary>
    /// Spends Cash for something against the server.
    /// </summary>
    /// <param name="amount">Amount.</param>
    public static Task<bool> SpendCash(long amount)
    {
        // The amount travels as a long. The task result is the server's bool reply.
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER+"SpendCash", "amount", amount);
    }

    public static Task<IEnumerable<TransactionVirtual>> GetTransactions()
    {
        return Singleton<WWWFactory>.Instance.Invoke<IEnumerable<TransactionVirtual>>(CONTROLLER+"GetTransactions");
    }

    /// <summary>
    /// Starts an in-app purchase on the server.
    /// </summary>
    /// <param name="productIdentifier">Product identifier.</param>
    public static Task<Guid> StartIAPCash(string productIdentifier)
    {
        // Returns the server-side transaction Guid that FinishIAPCash and FinishIAPCashBulk take
        // later.
        return Singleton<WWWFactory>.Instance.Invoke<Guid>(CONTROLLER+"StartIAPCash", "productIdentifier", productIdentifier);
    }

    /// <summary>
    /// Finishes the in-app purchase of a product with its success or failure.
    /// </summary>
    /// <param name="transactionId">Transaction identifier.</param>
    /// <param name="succeeded">If set to <c>true</c> succeeded.</param>
    public static Task<bool> FinishIAPCash(Guid transactionId, bool succeeded)
    {
        // Reports the outcome for a transaction id obtained from StartIAPCash.
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER+"FinishIAPCash", "transactionId", transactionId,
                                                                                "succeeded", succeeded);
    }
    
    public static Task<bool> FinishIAPCashBulk(Dictionary<Guid, bool> transactionIds)
    {
        // Maps each transaction id to its success flag, settling several purchases in one request.
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER+"FinishIAPCashBulk", "transactionIds", transactionIds);
    }
    
    public static Task<bool> GetFreeCash()
    {
        // Takes no arguments, so the request carries no amount from the client.
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER+"GetFreeCash");
    }
}
