using System;
using System.Collections;
using System.Linq;
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using UnityEngine;
using UnityEngine.Purchasing;

public class UnityBillingManager : MonoSingleton<UnityBillingManager>, IBillingService, IStoreListener
{
    private IStoreController m_Controller;
    private IAppleExtensions m_AppleExtensions;
    private bool m_PurchaseInProgress;
    private string _currentPurchaseIdentifier;
    private Action<PurchaseResult> _onProductPurchaseCallBack;

    public void BuyProduct(string identifier,  Action<PurchaseResult> onProductPurchase)
    {
        if (m_Controller == null)
        {
            onProductPurchase(PurchaseResult.GeneralError); return;
        }

        if (m_PurchaseInProgress)
        {
            if (_currentPurchaseIdentifier == identifier)
            {
                onProductPurchase(PurchaseResult.PurchaseProgress);
            }
            else
            {
                onProductPurchase(PurchaseResult.OtherPurchaseProgress);
            }
            return;
        }

        var item = m_Controller.products.all.Any(x => x.definition.id == identifier);
        if (!item)
        {
            #if UNITY_EDITOR
            Debug.LogWarning("Unable to find identifier " + identifier);
            #endif
            onProductPurchase(PurchaseResult.NotAvailable);
            return;
        }

        _currentPurchaseIdentifier = identifier;
        m_PurchaseInProgress = true;
        _onProductPurchaseCallBack = onProductPurchase;
        m_Controller.InitiatePurchase(m_Controller.products.WithID(identifier));
    }

    public void GetAllProducts(Action<ProductInfo[]> onProductsReceived)
    {
        if (m_Controller != null)
        {
            onProductsReceived(m_Controller.products.all.Select(x => new ProductInfo()
            {
                Title = x.metadata.localizedTitle,
                Description = x.metadata.localizedDescription,
                Price = x.metadata.localizedPriceString,
                Id = x.definition.id,
            }).ToArray());
        }
        else
        {
            StartCoroutine(WaitForControllerAndGetAllProducts(onProductsReceived));
        }
    }

    private IEnumerator WaitForControllerAndGetAllProducts(Action<ProductInfo[]> onProductsReceived)
    {
        while (m_Controller == null)
        {
            yield return new WaitForSeconds(.5f);
        }
        GetAllProducts(onProductsReceived);
    }

    public void GetProductInfo(string identifier, Action<ProductInfo> onProductInfoRecieved)
    {
        if (m_Controller != null)
        {
            var p = m_Controller.products.WithID(identifier);

            if (p == null)
            {
                throw new ProductIdentifierNotFoundException(identifier);
            }
            
            onProductInfoRecieved(new ProductInfo()
            {
                Title = p.metadata.localizedTitle,
                Description = p.metadata.localizedDescription,
                Price = p.metadata.localizedPriceString,
                Id = p.definition.id,
            });
        }
        else
        {
            StartCoroutine(WaitForControllerGetProductInfo(identifier, onProductInfoRecieved));
        }
    }

    private IEnumerator WaitForControllerGetProductInfo(string identifier, Action<ProductInfo> onProductInfoReceived)
    {
        while (m_Controller == null)
        {
            yield return new WaitForSeconds(.5f);
        }
        GetProductInfo(identifier, onProductInfoReceived);
    }

    private void Awake()
    {
        Init();
    }

    public void Init()
    {
        var module = StandardPurchasingModule.Instance();
        module.useFakeStoreUIMode = FakeStoreUIMode.DeveloperUser;
        var builder = Singleton<ServiceContainer>.Instance.GetService<IConfigurationBuilderProvider>().GetConfigurationBuild(module);

        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_Controller = controller;
        m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();
        m_AppleExtensions.RegisterPurchaseDeferredListener(OnDeferred);

        Debug.Log("Available items:");
        foreach (var item in controller.products.all)
        {
            if (item.availableToPurchase)
            {
                Debug.Log(string.Join(" - ",
                    new[]
                    {
                        item.metadata.localizedTitle,
                        item.metadata.localizedDescription,
                        item.metadata.isoCurrencyCode,
                        item.metadata.localizedPrice.ToString(),
                        item.metadata.localizedPriceString,
                    }));
            }
        }
    }

    private void OnDeferred(Product item)
    {
        ResetPurchasingStatus(PurchaseResult.Deferred);
        Debug.Log("Purchase deferred: " + item.definition.id);
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogWarning("Initilasatino failed.. trying it again in a few seconds: " + error);
        Invoke("Init", 2f);
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        ResetPurchasingStatus(PurchaseResult.Deferred);
    }

    private void ResetPurchasingStatus(PurchaseResult result)
    {
        if (_onProductPurchaseCallBack != null)
        {
            _onProductPurchaseCallBack(result);
        }

        _onProductPurchaseCallBack = null;
        m_PurchaseInProgress = false;
        _currentPurchaseIdentifier = string.Empty;
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Debug.Log("Purchase OK: " + e.purchasedProduct.definition.id);
        Debug.Log("Receipt: " + e.purchasedProduct.receipt);
        m_PurchaseInProgress = false;
        OnProcessFinished(e.purchasedProduct);
        return PurchaseProcessingResult.Complete;
    }

    private void OnProcessFinished(Product purchasedProduct)
    {
        if (purchasedProduct.definition.id != _currentPurchaseIdentifier)
        {
            Debug.LogError("OH GOd THIS IS GOING HORRIBLY WRONG");
        }
        ResetPurchasingStatus(PurchaseResult.Success);
    }
}
