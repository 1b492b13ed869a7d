/*
 * Holds the user's virtual-currency transactions in memory and merges each server fetch and each
 * single pushed transaction into Data by Id. No storage key is set here, and
 * TryLoadAndUseLocalData only ensures an empty list and marks the data ready. Before a transaction
 * enters the list, its display header and body text are filled in from its type. List changes
 * happen on the main thread and are announced with SetDataUpdated rather than through pending new
 * data.
 */
using System.Collections.Generic;
using System.Linq;
using Think.Data.Models;
using UnityEngine;

public class TransactionVirtualDataHandler : BaseDataHandler<List<TransactionVirtual>>
{
    public TransactionVirtualDataHandler()
    {
        AutoUseNewData = true;
        DebugName = "TransactionVirtual";
    }

    public override void TryLoadAndUseLocalData()
    {
        if (Data == null)
            Data = new List<TransactionVirtual>();

        SetDataReady();
    }

    public override void RefreshData()
    {
        // Readiness is signalled at once with whatever list exists, so consumers can show current
        // entries while the fetch runs.
        if (Data == null)
            Data = new List<TransactionVirtual>();

        SetDataReady();

        AddTask(EconomyProxy.GetTransactions(), (success, result) =>
        {
            if (success)
            {
                // Display text is filled in on the callback's thread before the main-thread merge.
                // The ToList copy holds the same objects, so the text lands on the items that are
                // merged below.
                AddDisplaytextForTransactions(result.ToList());
                OnMainThread(() =>
                {
                    // Each incoming transaction replaces any entry with the same Id, and entries
                    // missing from the result are kept. For example, Data {A,B} plus result {B',C}
                    // gives {A,B',C}.
                    foreach (var T in result)
                    {
                        var found = Data.Find(x => x.Id == T.Id);
                        if (found != null)
                        {
                            Data.Remove(found);
                        }
                        Data.Add(T);
                    }

                    SetDataUpdated();
                    SetLastTimeRefreshed();
                });
            }
        });

    }

    /// <summary>
    /// Entry point for a single transaction; null is ignored, otherwise the same replace-by-Id
    /// merge runs on the main thread.
    /// </summary>
    public void AddTransactionToData(TransactionVirtual trans)
    {
        if (trans != null)
        {
            OnMainThread(() =>
            {
                AddDisplaytextForTransaction(trans);

                var found = Data.Find(x => x.Id == trans.Id);
                if (found != null)
                {
                    Data.Remove(found);
                }
                Data.Add(trans);

                SetDataUpdated();
            });
        }
    }

    void AddDisplaytextForTransactions(List<TransactionVirtual> trans)
    {
        foreach(var t in trans)
        {
            AddDisplaytextForTransaction(t);
        }
    }

    /// <summary>
    /// Sets user-facing header and body strings per transaction type; any other type gets a generic
    /// header and an empty body.
    /// </summary>
    void AddDisplaytextForTransaction (TransactionVirtual trans)
    {
        switch (trans.TransactionType)
        {
            case TransactionTypeVirtual.MATCHENTRY:
                trans.DisplayHeader = "Match stake fee";
                trans.DisplayContent = "Click to see more";
                break;
            case TransactionTypeVirtual.MATCHWINNINGS:
                trans.DisplayHeader = "Match winnings";
                trans.DisplayContent = "Click to see more";
                break;
            case TransactionTypeVirtual.MATCHREFUND:
                trans.DisplayHeader = "Match refund";
                trans.DisplayContent = "The match did not start and you were refunded";
                break;
            case TransactionTypeVirtual.IAP:
                trans.DisplayHeader = "In-App purchase";
                trans.DisplayContent = "You purchased some cash";
                break;
            case TransactionTypeVirtual.IAPFAILED:
                trans.DisplayHeader = "In-App purchase failed";
                trans.DisplayContent = "Cash were withdrawn again because In-App purchase failed";
                break;
            case TransactionTypeVirtual.FREECASH:
                trans.DisplayHeader = "Free cash !";
                trans.DisplayContent = "Dont spend it all at once";
                break;
            case TransactionTypeVirtual.CHALLENGE:
                trans.DisplayHeader = "Challenge fee";
                trans.DisplayContent = "You challenged a friend and payed the fee";
                break;
            default:
                trans.DisplayHeader = "Unknown transaction";
                trans.DisplayContent = string.Empty;
                break;
        }
    }
}
