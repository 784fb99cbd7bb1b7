/*
 * Lays out a pool of cell objects under this object as a paged grid, asks a JalralinUICtrl
 * listener for the cell count and the cell contents, and keeps an NGUI scroll view and a selection
 * sprite in step with the cells. reload and AddNewTableView grow the childs list by cloning
 * childPre and hide surplus cells instead of destroying them. Reposition then places the cells,
 * using getLocalPosInIndex to map each index to a position. Init must run before any placement,
 * because it fills in the cell size and per-page counts from the prefab's collider and the parent
 * UIPanel's clip region. Each cell's name is its index, and sorting, selection and expansion rely
 * on that.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class JalralinTable  : UIWidgetContainer
{
	public enum  Arrangement 
	{
		Horizontal,
		Vertical,
	}
	/// <summary>
	/// Horizontal places pages side by side along x, and Vertical stacks pages down along y. reload
	/// also sets the scroll view's movement to match.
	/// </summary>
	public Arrangement arrangement  ;
	/// <summary>
	/// Lines per page: within a page, the quotient of the index by InPageMaxRow picks the line.
	/// Zero means Init derives it from the clip region, and Init raises any value below 1 to 1.
	/// </summary>
	public int InPageMaxCol         ;
	/// <summary>
	/// Cells per line: within a page, the remainder of the index by InPageMaxRow picks the slot
	/// along x. Zero means Init derives it, as for InPageMaxCol.
	/// </summary>
	public int InPageMaxRow         ;
	public float cellWidth 			;
	public float cellHeight 		;
	public bool animateSmoothly 	;
	public bool sorted 				;
	public bool hideInactive = true	;
	/// <summary>
	/// While set, LateUpdate calls ReAnimatePosition every frame, and that method decides whether
	/// to keep the flag.
	/// </summary>
	public bool mAnimatePos 	;
	private bool mInitDone 	;
	
	public GameObject childPre       ;
	public JalralinUICtrl listener 		;
	
	/// <summary>
	/// Cell pool in index order, where each cell's name is its index as text. It is null until the
	/// first reload or AddNewTableView. Cells beyond the listener's count stay in the list but are
	/// inactive.
	/// </summary>
	List<GameObject> childs;
	public GameObject expandPre ;
	public float expandPixel    ;
	
	/// <summary>
	/// Index of the cell whose expand part is showing, or -1 when none is. reload resets it.
	/// </summary>
	private int _selectedExpand = -1    ;
	Rect _clipRect ;
	
	/// <summary>
	/// Parent's local position at Init, which cherkBounding treats as the zero point of scrolling.
	/// </summary>
	Vector3 _clipVector = Vector3.zero  ;
	public bool _isChatRoom = false 	;
	public Vector3 _selectPos = Vector3.zero;
	Transform _select = null ;
	
	private UIScrollView _scollView ;
	
	void Awake(){
		_scollView = (transform.parent).GetComponent<UIScrollView>() ;
	}
	
	/// <summary>
	/// Orders transforms by their names read as integers, so "10" comes after "9". int.Parse throws
	/// FormatException for any child whose name is not a number.
	/// </summary>
	public int SortByName (Transform a, Transform b)
	{
		int id1 = int.Parse(a.name);
		int id2 = int.Parse(b.name);
		if(id1<id2)return -1 ;
		else return 1 ;
	}

	/// <summary>
	/// Runs once, guarded by mInitDone, called from Start or from the first Reposition.
	/// </summary>
	private void Init ()
	{
		mInitDone = true;
		_select = transform.parent.Find("Select") ;
		if(cellWidth == 0 && cellHeight == 0){
			Vector3 v = childPre.GetComponent<BoxCollider>().size ;
			cellWidth = v.x ;
			cellHeight = v.y ;
		}
		
		UIPanel panel = ((transform.parent).GetComponent<UIPanel>());
		if(panel != null){
			Vector2 temp_cr = panel.clipSoftness ;
			Vector4 cr = panel.finalClipRegion ;
			float maxHeight = cr.z ;
			float maxWidth = cr.w ;

			// Lines per page come from the clip's w component divided by cellHeight, rounded up
			// when the leftover exceeds half a cell. For example, w 550 with cellHeight 120 gives
			// 4 with 70 left over, which is more than 60, so the result is 5; w 500 leaves 20 and
			// stays at 4.
			if(InPageMaxCol == 0){
				InPageMaxCol = (int)(maxWidth/cellHeight) ;
				if((maxWidth - InPageMaxCol*cellHeight )> cellHeight*0.5){
					InPageMaxCol++ ;
				}
			}
			
			// Cells per line are worked out the same way, from the z component and cellWidth.
			if(InPageMaxRow == 0){
				InPageMaxRow = (int)(maxHeight/cellWidth) ;
				if((maxHeight - InPageMaxRow*cellWidth )> cellWidth*0.5){
					InPageMaxRow++ ;
				}
			}

			// Softness is taken off each side before building the clip rectangle. The rectangle is
			// anchored at the clip centre x minus half its width and the centre y plus half its
			// height.
			maxHeight -= temp_cr.x*2 ;
			maxWidth -= temp_cr.y*2 ;
			_clipRect = new Rect((float)(cr.x - maxHeight*0.5),
			                     (float)(cr.y + maxWidth *0.5), 
			                     maxHeight,
			                     maxWidth); 
			 
			_clipVector = transform.parent.localPosition ;
		}
		
		// Keeps the divisors in getLocalPosInIndex and IndexOfZYX nonzero, for example when there
		// is no UIPanel and no counts were set.
		if(InPageMaxCol < 1) InPageMaxCol = 1 ;
		if(InPageMaxRow < 1) InPageMaxRow = 1 ;

	}
	
	/// <summary>
	/// In sorted mode the children are ordered by numeric name first, so positions follow indices
	/// whatever the hierarchy order is; otherwise hierarchy order is used. Each cell either jumps
	/// to its slot or, when animateSmoothly is set in play mode, springs there with strength 15.
	/// </summary>
	void Reposition ()
	{
		if (!mInitDone) Init();
		
		Transform myTrans = transform;
		if (sorted)
		{
			List<Transform> list = new List<Transform>();
			for (int i = 0; i < myTrans.childCount; ++i)
			{
				Transform t = myTrans.GetChild(i);
				if (t) list.Add(t);
			}
			
			list.Sort(SortByName);
			for (int i = 0, imax = list.Count; i < imax; ++i)
			{
				Transform t = list[i];
				Vector3 pos = getLocalPosInIndex(i)  ;
				if (animateSmoothly && Application.isPlaying)
				{
					SpringPosition.Begin(t.gameObject, pos, 15f);
				}
				else
				{
					t.localPosition = pos;
				}
			}
		}
		else
		{
			for (int i = 0, imax = myTrans.childCount; i < imax; ++i)
			{
				Transform t = myTrans.GetChild(i);
				Vector3 bastVec = getLocalPosInIndex(i);
				
				if (animateSmoothly && Application.isPlaying)
				{
					SpringPosition.Begin(t.gameObject, bastVec, 15f);
				}
				else
				{
					t.localPosition = bastVec;
				}
			}
		}	

	}

	public Vector3 getLocalPosInIndex(int indexOfCells){
		int indexOfCol = (indexOfCells/(InPageMaxCol*InPageMaxRow)) ;
		int indexOfRow = (indexOfCells - indexOfCol*InPageMaxCol*InPageMaxRow)/InPageMaxRow ;
		int indexOfX =  (indexOfCells - indexOfCol*InPageMaxCol*InPageMaxRow) % InPageMaxRow ;

		Vector3 destVec = new Vector3(0,0,0)  ;
		if(arrangement == Arrangement.Horizontal){
			destVec = new Vector3(cellWidth*indexOfX + indexOfCol*InPageMaxRow*cellWidth,-cellHeight*indexOfRow,0) ;
		}else{
			destVec = new Vector3(cellWidth*indexOfX,-cellHeight*indexOfRow - indexOfCol*InPageMaxCol*cellHeight,0) ;
		}
		return destVec ;

	}
	
	
	void LateUpdate ()
	{
		if (mAnimatePos) ReAnimatePosition();
	}

	/// <summary>
	/// Keeps mAnimatePos set while the game is playing, Init has not run and the component is
	/// active. Once any of these fails, it clears the flag and passes the pool to
	/// RepositionVariableSize if the pool has cells.
	/// </summary>
	void ReAnimatePosition ()
	{
		if (Application.isPlaying && !mInitDone && NGUITools.GetActive(this))
		{
			mAnimatePos = true;
		}
		else
		{
			mAnimatePos = false;
			if(childs.Count > 0){
				RepositionVariableSize(childs);
			}
			
		}
	}
	
	void RepositionVariableSize (List<GameObject> children)
	{

	}
	
	/// <summary>
	/// Ensures Init has run before the first reload. animateSmoothly ends with the value it had on
	/// entry.
	/// </summary>
	protected virtual void Start ()
	{
		if (!mInitDone) Init();
		
		bool smooth = animateSmoothly;
		animateSmoothly = false;

		animateSmoothly = smooth;
	}
	
	void OnDestroy()
	{
		childs = null ;
		childPre = null;
		listener = null;
	}

	/// <summary>
	/// The clone is named with the current pool size, which becomes its index once the caller adds
	/// it, so names stay equal to indices. Scale and position are reset because assigning
	/// transform.parent keeps the world transform.
	/// </summary>
	GameObject makeChild(){
		GameObject child = (GameObject)Instantiate(childPre) ;
		child.transform.parent = transform ;
		child.name = "" + childs.Count ;
	 
		child.transform.localScale = Vector3.one ;
		child.transform.localPosition = Vector3.zero ;
		return child ;
	}


	/// <summary>
	/// Matches the pool to listener.numberInTableView. Surplus cells at the end are deactivated and
	/// missing ones are cloned; then the first count cells are activated and passed to
	/// listener.tableView in index order. For example, with 5 cells, a count of 3 deactivates
	/// indices 4 and 3, while a count of 7 clones cells named 5 and 6.
	/// </summary>
	public void reload(){
		// On the first call only, the scroll direction follows arrangement, sorting is forced on,
		// and childPre itself becomes cell 0 instead of a clone.
		if(childs == null){
			if (_scollView != null) {
				if (arrangement == Arrangement.Horizontal) {
					_scollView.movement = UIScrollView.Movement.Horizontal ;
				}
				else
				{
					_scollView.movement = UIScrollView.Movement.Vertical ;
				}
			}
			 
			childs = new List<GameObject>() ; 
			sorted = true ;
			childs.Add(childPre) ; 
		}
		
		int numberOfCells = listener.numberInTableView(this) ;
		int deleteNumber = childs.Count - numberOfCells ; 
		if(deleteNumber>0){
			for(int i = 0 ;i< deleteNumber ; i++){
				GameObject subView = (GameObject)childs[childs.Count - 1 -i] ;
				subView.SetActive(false); 
			}
		}else if (deleteNumber<0){
			deleteNumber = (-1)*deleteNumber ;
			//Add
			for(int i = 0 ;i< deleteNumber ; i++){
				childs.Add(makeChild()) ;
			}
		}

		for(int i = 0 ; i<numberOfCells ; i++){
			GameObject subView = (GameObject)childs[i] ;
			subView.SetActive(true) ;
			listener.tableView(this,subView );
		}
		// Layout runs after listener.tableView has filled every cell, and TableLoadFinish is
		// called only after layout.
		if(_isChatRoom){
			SetToBotton() ;
		}else{
			Reposition() ;
		}

		listener.TableLoadFinish(this);
		_selectedExpand = -1 ;

	}
	/// <summary>
	/// Adds one cell for listener.AddTableView to fill, reusing the first inactive cell or
	/// appending a clone if there is none. Unlike reload, the first cell here is a clone named 0,
	/// and layout is left to SetToBotton.
	/// </summary>
	public void AddNewTableView(int state){

		if(childs == null){
			sorted = true ;
			childs = new List<GameObject>() ; 
			childs.Add(makeChild()) ;
		}
		bool hasInActive = false ;
		int activeIndex = 0 ;
		for(int i = 0 ; i < childs.Count ; i++){
			GameObject subView = (GameObject)childs[i] ;
			if (subView.activeSelf) continue ;
			hasInActive = true ;
			activeIndex = i ;
			break ;
		}
		
		if(!hasInActive ){
			childs.Add(makeChild()) ;
			activeIndex = childs.Count - 1 ;
		}
		GameObject viewItem = (GameObject)childs[activeIndex] ;
		viewItem.SetActive(true) ;
		listener.AddTableView(this,viewItem);

		SetToBotton() ;
	}
	
	public void reloadWithResetPos(int resetX = 0 , int resetY = 0){
		reload();
		if (_scollView != null) {
			_scollView.ResetPosition() ;
			_scollView.SetDragAmount(resetX,resetY,false) ;
		}

	}
	
	/// <summary>
	/// Toggles the child named after expandPre inside cell index. Any part already showing is
	/// hidden first, and the cells after it are moved back by expandPixel. Then, unless index was
	/// the one showing, its part is shown, later cells are moved out, and index is recorded.
	/// Calling twice with the same index therefore opens the part and then closes it.
	/// </summary>
	public void ExpandControl(int index){
		GameObject target = (GameObject)childs[index] ;
		
		float sign = 0 ;
		if(_selectedExpand >= 0 && _selectedExpand < childs.Count){
			GameObject selectTarget = (GameObject)childs[_selectedExpand] ;
			Transform expandR = selectTarget.transform.Find(expandPre.name) ;
			expandR.gameObject.SetActive(false) ;
			ExpandItemsInIndex(_selectedExpand , -1*expandPixel) ;
			sign = expandPixel ;
		}
		
		if(index != _selectedExpand ){
			Transform expandO = target.transform.Find(expandPre.name) ;
			expandO.gameObject.SetActive(true) ;
			ExpandItemsInIndex(index , expandPixel) ; 
			_selectedExpand = index ;
			sign = sign - expandPixel ;
		}else{
			_selectedExpand = -1 ;
		}
	}
	
	/// <summary>
	/// Moves the cells after the line holding index by expandPiexl, taking into account any gap
	/// already there. That gap is the largest distance between a cell and the cell one line further
	/// on, minus one cell size.
	/// </summary>
	public void ExpandItemsInIndex(int index , float expandPiexl){
		Vector3 v = IndexOfZYX(index) ; 
		float basicsPiexl = 0 ;
		
		if(arrangement == Arrangement.Horizontal){
			for(int i = 0 ; i< InPageMaxCol ; i++){
				int index1 = (int)(v.x*(InPageMaxCol*InPageMaxRow) + v.z + i * InPageMaxCol) ;
				int index2 = (int)index1 + InPageMaxCol ;
				if(index1 >= childs.Count || index2 >= childs.Count) continue ;
				Transform item1 = ((GameObject)childs[index1]).transform ;
				Transform item2 = ((GameObject)childs[index2]).transform ;
				float basicsPiexlCol = Mathf.Abs(item1.localPosition.x - item2.localPosition.x) ; 
				
				if(basicsPiexl == 0){
					basicsPiexl =  basicsPiexlCol ;
				}else{
					if(basicsPiexlCol > basicsPiexl){
						basicsPiexl = basicsPiexlCol ;
					}
				}
			}
			
			
			basicsPiexl = basicsPiexl - cellWidth ;	
		}else{
			for(int i = 0 ; i< InPageMaxRow ; i++){
				int index1 = (int)(v.x*InPageMaxCol*InPageMaxRow + v.y*InPageMaxRow + i) ;
				int index2 = (int)index1 + InPageMaxRow ;
				if(index1 >= childs.Count || index2 >= childs.Count) continue ;
				Transform item1 = ((GameObject)childs[index1]).transform ;
				Transform item2 = ((GameObject)childs[index2]).transform ;
				float basicsPiexlCol = Mathf.Abs(item1.localPosition.y - item2.localPosition.y) ; 
				
				if(basicsPiexl == 0){
					basicsPiexl =  basicsPiexlCol ;
				}else{
					if(basicsPiexlCol > basicsPiexl){
						basicsPiexl = basicsPiexlCol ;
					}
				}
			} 
			 
			
			basicsPiexl = basicsPiexl - cellHeight ;					
		}

		// When expanding, only the missing amount is moved: 80 with a 30 gap moves 50. When
		// collapsing, nothing happens if there is no gap; otherwise the move is the lesser of
		// expandPiexl and minus the gap, so -20 with a 30 gap becomes -30, while -80 stays -80.
		if(expandPiexl >0){
			expandPiexl -= basicsPiexl ;
		}else{
			if(basicsPiexl <=0) return ;
			if(expandPiexl > (-1)*basicsPiexl) expandPiexl = (-1)*basicsPiexl ;
		}
		int lastIndex = 0 ; 
		Vector3 moveLength = Vector3.zero ;
		if(arrangement == Arrangement.Horizontal){	 
			lastIndex = (int)(v.x*(InPageMaxCol*InPageMaxRow) + v.z );
			moveLength = new Vector3(expandPiexl,0,0); 
			int oldCol = (int)(v.x*InPageMaxCol + v.z) ;
			for(int i = lastIndex ;i<childs.Count ; i++){
				// i/InPageMaxRow is integer division, so Mathf.Ceil receives a whole number and
				// the test compares whole line numbers.
				if(Mathf.Ceil(i/InPageMaxRow) > oldCol){
					Transform child = ((GameObject)childs[i]).transform ; 
					child.localPosition += moveLength ;
				}
			}
		}else{
			lastIndex = (int)(v.x*InPageMaxCol*InPageMaxRow + v.y*InPageMaxRow + InPageMaxRow);
			moveLength = new Vector3(0,expandPiexl,0); 
			int oldRow = (int)(v.x*InPageMaxRow + v.y) ;
			for(int i = lastIndex ;i<childs.Count ; i++){
				if(Mathf.Ceil(i/InPageMaxRow) > oldRow){
					Transform child = ((GameObject)childs[i]).transform ; 
					child.localPosition -= moveLength ;
				}
			}
		}
	}
	 
	/// <summary>
	/// Uses the same split as getLocalPosInIndex and returns page, line and slot as x, y and z.
	/// </summary>
	private Vector3 IndexOfZYX(int indexOfCells){
		int indexOfCol = (indexOfCells/(InPageMaxCol*InPageMaxRow)) ;
		int indexOfRow = (indexOfCells - indexOfCol*InPageMaxCol*InPageMaxRow)/InPageMaxRow ;
		int indexOfX =  (indexOfCells - indexOfCol*InPageMaxCol*InPageMaxRow) % InPageMaxRow ;
		return new Vector3(indexOfCol,indexOfRow,indexOfX) ;
	}
	
	/// <summary>
	/// When the scroll view's position plus endVector falls outside _clipRect, sets the drag amount
	/// to the distance scrolled since Init divided by how far the content bounds exceed the clip
	/// size. In vertical mode, moveD is added to bring endVector.y back inside the rectangle's y
	/// range: it is negative above that range and positive below it.
	/// </summary>
	public void cherkBounding(Vector3 endVector){
		UIScrollView _scv = ((transform.parent).GetComponent<UIScrollView>());
		if(_scv!=null){
			Bounds b = _scv.bounds ;
			Vector2 v2 = _scv.transform.localPosition + endVector;
			//top left 
			if(!_clipRect.Contains(v2)){
			
				Vector3 distance = _scv.transform.localPosition - _clipVector ;
				if(arrangement == Arrangement.Horizontal){
					float overHorWidth = b.size.x - _clipRect.width ;
					_scv.SetDragAmount(distance.x/overHorWidth,0,false) ;
				}else{
					float overHorHeight = b.size.y - _clipRect.height ;
					float moveD = 0 ;	
					if(endVector.y > _clipRect.height + _clipRect.y){
						moveD = (_clipRect.height + _clipRect.y) - endVector.y ;
					}
					if(endVector.y < _clipRect.y){
						moveD = _clipRect.y - endVector.y ;
					}
					_scv.SetDragAmount(0,
					                   (distance.y + moveD)/overHorHeight,
					                   false) ;
				}
			}
		
		}
	}

	public virtual void SetToBotton ()
	{

	}
	public Transform getSelectSprite{
		get{
			return _select ;
		}
	}

	public void ListChangeSelect(){

		// Reads the clicked button's name as the cell index, which matches the names that
		// makeChild gives the cells.
		ListChangeSelectAction(int.Parse(UIButton.current.name)) ;
	}

	/// <summary>
	/// Moves the Select sprite into the cell named index and places it at _selectPos. When the pool
	/// is empty, the sprite is hidden again.
	/// </summary>
	public void ListChangeSelectAction(int index){
		if(_select != null){
			_select.gameObject.SetActive(true) ;
			_select.transform.parent = transform.Find(index + (String.Empty)) ;
			_select.localPosition = _selectPos ;
			_select.localScale = Vector3.one ;
			if(childs != null && childs.Count <= 0)
				_select.gameObject.SetActive(false) ;
		}
	}

	/// <summary>
	/// Returns the sprite to the table's parent, which is where Init found it.
	/// </summary>
	public void MoveSelectSpriteToRoot(){
		_select.transform.parent = transform.parent ;
	}
}
