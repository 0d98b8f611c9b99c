/*
 * Holds sale data and server place ids, exposes the current sale, and can check or clear it.
 */
using System.Collections.Generic;

public interface ISaleController
{
    SalelInfo CurrentSale { get; }

    void UpdateSaleData(List<SalelInfo> salelInfos, List<string> fromServerPlaceIds);
    bool SaleCheck();
    void Clear();
}
