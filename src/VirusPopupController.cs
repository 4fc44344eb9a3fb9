/*
 * Runs a tap-the-virus popup. Three viruses, one of each colour, appear at random points inside
 * the left, right, bottom and top markers and wander there, while a looping sequence may play an
 * ambient sound every five seconds. Tapping a virus stops it, plays a three-frame burst from the
 * animation prefab with the same name and destroys it. Each burst spawns a random replacement
 * until ten viruses have been created. When the tenth burst ends, Complete blocks input, stops the
 * ambient sounds, shows a full-screen particle and closes the popup with a finish call to the view
 * controller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

//点击病毒弹窗
public class VirusPopupController : BasePopUp
{
	[Space,SerializeField]
	public Transform left;
	public Transform top;
	public Transform right;
	public Transform bottom;
	
	[Space,SerializeField]
	public Transform layerVirus;

	[Space,SerializeField]
	public GameObject virGreen;
	public GameObject virOrange;
	public GameObject virPink;
	public GameObject animGreen;
	public GameObject animOrange;
	public GameObject animPink;
	
	/// <summary>
	/// Viruses spawned so far; CreateVirus stops adding once this reaches maxCount.
	/// </summary>
	private int createCount = 0;
	/// <summary>
	/// Bursts finished; the popup completes when this reaches maxCount.
	/// </summary>
	private int doneCount = 0;
	/// <summary>
	/// With three at start, bursts 1 to 7 spawn viruses 4 to 10, bursts 8 and 9 spawn nothing, and
	/// burst 10 completes.
	/// </summary>
	private int maxCount = 10;

	/// <summary>
	/// Looping ambient-sound sequence; null while stopped.
	/// </summary>
	private Sequence seqLive;
	private string[] randomLives = new string[] { "effect/virus_3","effect/virus_3","effect/virus_3"};
	private string[] randomClicks = new string[] { "effect/virus_1","effect/virus_2","effect/virus_5"};
	
	protected override IEnumerator Start()
	{
		yield return base.Start();
	}

	protected override void OnUnlockContents()
	{
	}

	protected override void OnStart()
	{
		base.OnStart();
	}

	protected override void OnShow()
	{
		base.OnShow();
		StartCoroutine(Init());
	}

	IEnumerator Init()
	{
		yield return new WaitForEndOfFrame();
		
		// Indexes 0, 1 and 2 give one virus of each colour; later spawns pass no index and pick a
		// colour at random.
		for (int i = 0; i < 3; i++)
		{
			CreateVirus(i);
		}
		
		AudioManager.Instance.PlaySoundEffect("lv1/3005/10");
		
		yield return new WaitForSeconds(1.5f);
		AudioManager.Instance.PlaySoundEffect("lv1/3005/11");
		
		PlayLiveRandomSounds(true);
	}

	//创建病毒
	void CreateVirus(int index = -1)
	{
		if (createCount >= maxCount)
		{
			return;
		}
		
		createCount++;
		
		List<GameObject> virus = new List<GameObject>();
		virus.Add(virGreen);
		virus.Add(virOrange);
		virus.Add(virPink);

		if (index < 0)
		{
			// Integer Random.Range excludes its upper bound, so index is 0, 1 or 2.
			index = UnityEngine.Random.Range(0, virus.Count); 
			if (index == virus.Count)
			{
				index = 0;
			}
		}

		GameObject target = virus[index];
		var item = GameObject.Instantiate(target).transform;
		item.SetParent(layerVirus);
		item.position = Vector3.zero;
		// Scale starts at zero so StartVirusAnim can grow it in; the position set above is
		// replaced by a random one there.
		item.localScale = Vector3.zero;
		item.localEulerAngles = Vector3.zero;
		item.gameObject.SetActive(true);
		// Instantiate gives the clone a suffixed name; restoring the prefab name lets
		// StartClickAnim find the burst prefab with the same name.
		item.name = target.name;

		UITouch t = item.GetComponent<UITouch>();
		t.onTouchClick.AddListener(() =>
		{
			// A virus bursts once: later taps on it are not taken.
			t.enabled = false;
			OnClickVirus(item);
		});
		StartVirusAnim(item);
	}

	//点病毒
	void OnClickVirus(Transform item)
	{
		PlayClickRandomSounds();
		StartClickAnim(item);
	}

	//病毒普通动画
	void StartVirusAnim(Transform item)
	{
		float minX = left.position.x;
		float maxX = right.position.x;
		float minY = bottom.position.y;
		float maxY = top.position.y;

		// The start point is random inside the box spanned by the four marker positions, with z
		// fixed at 0.
		float x = UnityEngine.Random.Range(minX, maxX);
		float  y = UnityEngine.Random.Range(minY, maxY);
		Vector3 pos = new Vector3(x, y,0);
		item.position = pos;
		item.DOScale(Vector3.one, 0.25f);

		// Endless wander: each pass picks a random point inside the left/right/bottom/top bounds
		// and moves there at 1 world unit per second. The sequence is not auto-killed so it can be
		// restarted when each move ends; its target is the virus, so item.DOKill stops it too.
		Sequence seq = DOTween.Sequence();
		seq.AppendCallback(delegate
		{
			x = UnityEngine.Random.Range(minX, maxX);
			y = UnityEngine.Random.Range(minY, maxY);
			pos = new Vector3(x, y,0);

			float dis = Vector2.Distance(pos, item.position);
			float moveTime = dis / 1f;
			item.DOMove(pos, moveTime)
				.SetEase(Ease.Linear)
				.OnComplete(()=>
				{
					seq.Restart();
				});
		});
		seq.SetAutoKill(false).SetTarget(item).Play();
	}

	void PlayLiveRandomSounds(bool play)
	{
		if (!play)
		{
			if (seqLive != null)
			{
				// Kill(false) stops the loop without running completion callbacks; clearing the
				// field makes a second stop call, from Complete and then OnClose, do nothing.
				seqLive.Kill(false);
				seqLive = null;
			}
		}
		else
		{
			seqLive =DOTween.Sequence();
			seqLive.AppendInterval(5f);
			seqLive.AppendCallback(delegate()
			{
				// Range(0, 10) gives 0–9, of which five are even, so each five-second tick plays a
				// sound with one-in-two odds.
				int roll = UnityEngine.Random.Range(0, 10);
				if (roll %2 == 0)
				{
					int n = UnityEngine.Random.Range(0, randomLives.Length); 
					if (n == randomLives.Length)
					{
						n = 0;
					}
					AudioManager.Instance.PlaySoundEffect(randomLives[n]);
				}
			});
			seqLive.SetLoops(-1).Play();
		}
	}

	void PlayClickRandomSounds()
	{
		int n = UnityEngine.Random.Range(0, randomClicks.Length); 
		if (n == randomClicks.Length)
		{
			n = 0;
		}
		AudioManager.Instance.PlaySoundEffect(randomClicks[n]);
	}
	
	//点击动画
	void StartClickAnim(Transform item)
	{
		// Stops the scale tween, the current move and the wander sequence, which all target item,
		// so the burst plays in place.
		item.DOKill();

		List<GameObject> anims = new List<GameObject>();
		anims.Add(animGreen);
		anims.Add(animOrange);
		anims.Add(animPink);

		GameObject target = null;
		for (int i = 0; i < anims.Count; i++)
		{
			// Matching relies on CreateVirus restoring the prefab name; with no match target stays
			// null and Instantiate below throws.
			if (anims[i].name == item.name)
			{
				target = anims[i];
				break;
			}
		}
		
		var anim = GameObject.Instantiate(target).transform;
		// Parented to the virus, so the burst shares its position and is destroyed with it.
		anim.SetParent(item);
		anim.localPosition = Vector3.zero;
		anim.localScale = Vector3.one;
		anim.localEulerAngles = Vector3.zero;
		anim.gameObject.SetActive(true);
		anim.name = target.name;

		Sequence seq = DOTween.Sequence();
		float frameInterval = 0.25f;
		seq.AppendCallback(delegate
		{
			// Hides the item's first child (the burst was added last, so it is not this one) and
			// shows frame 0; frames 0, 1 and 2 each show for 0.25 s, 0.75 s in all.
			item.GetChild(0).gameObject.SetActive(false);
			OnSetAnim(anim, 0);
		});
		seq.AppendInterval(frameInterval);
		seq.AppendCallback(delegate { OnSetAnim(anim, 1);});
		seq.AppendInterval(frameInterval);
		seq.AppendCallback(delegate { OnSetAnim(anim, 2);});
		seq.AppendInterval(frameInterval);
		seq.OnComplete(delegate
		{
			doneCount++;
			// The virus and its burst child are removed before any replacement is spawned.
			GameObject.DestroyImmediate(item.gameObject);
			
			Debug.Log("count:" + doneCount);
			if (doneCount == maxCount)
			{
				StartCoroutine(Complete());
			}
			else
			{
				CreateVirus();
			}
		});
		seq.Play();
	}

	void OnSetAnim(Transform anim, int frame)
	{
		for (int i = 0; i < anim.childCount; i++)
		{
			// Only the child at index frame is shown; a frame past the child count hides them all.
			bool open = i == frame;
			anim.GetChild(i).gameObject.SetActive(open);
		}
	}

	IEnumerator Complete()
	{
		BlockLayer.Show("BlockLayer2");
		PlayLiveRandomSounds(false);
		
		yield return new WaitForSeconds(1f);
		GamePageManager.PlayParticle(EGameParticle.QUANPING,Vector3.up*0.5f);
		yield return new WaitForSeconds(1.5f);
		BlockLayer.Remove();
		onCloseEvent.AddListener(() =>
		{
			ComputerManager.Instance.viewController.FinishVirusPopup();
		});
		Close();
	}

	protected override void OnClose()
	{
		// Stops the ambient loop even when the popup closes before every virus has burst.
		PlayLiveRandomSounds(false);
		base.OnClose();
	}
}
